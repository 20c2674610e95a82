/// <summary>
/// One run of a parallel download: its queue, callbacks, attempt number and failed files.
/// </summary>
public class DownloadState
{
    private UpdateCallbacks callbacks;

    private DownloadQueue queue;

    private int attempt;

    public readonly DownloadQueue Failures = new DownloadQueue();

    public void SetCallbacks(UpdateCallbacks value)
    {
        callbacks = value;
    }

    public void SetQueue(DownloadQueue value)
    {
        queue = value;
    }

    public void SetAttempt(int value)
    {
        attempt = value;
    }

    public UpdateCallbacks GetCallbacks()
    {
        return callbacks;
    }

    public DownloadQueue GetQueue()
    {
        return queue;
    }

    public int GetAttempt()
    {
        return attempt;
    }
}
