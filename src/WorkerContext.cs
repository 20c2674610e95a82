/// <summary>
/// A download worker's run and the buffer it reads one file into.
/// </summary>
public class WorkerContext
{
    private readonly DownloadState state;

    private readonly byte[] buffer;

    public WorkerContext(DownloadState state, byte[] buffer)
    {
        this.state = state;
        this.buffer = buffer;
    }

    public DownloadState GetState()
    {
        return state;
    }

    public byte[] GetBuffer()
    {
        return buffer;
    }
}
