/// <summary>
/// A job taken from the queue: whether it is the first of its file, and whether it is the last.
/// </summary>
public struct JobEvent
{
    public readonly DownloadJob Job;

    public readonly bool IsNewData;

    public readonly bool Done;

    public JobEvent(DownloadJob job, bool isNewData, bool done)
    {
        Job = job;
        IsNewData = isNewData;
        Done = done;
    }
}
