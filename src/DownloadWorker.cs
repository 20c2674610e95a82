/// <summary>
/// One of the threads of a chunked download: the batch it works on, its number and the buffer it
/// reads a chunk into.
/// </summary>
public class DownloadWorker
{
    private readonly DownloadJob job;

    private readonly byte[] buffer;

    public readonly int Index;

    public DownloadWorker(DownloadJob job, int index, byte[] buffer)
    {
        this.job = job;
        Index = index;
        this.buffer = buffer;
    }

    public DownloadJob GetJob()
    {
        return job;
    }

    public byte[] GetBuffer()
    {
        return buffer;
    }

    public DownloadQueue Queue
    {
        get { return job.GetChunks(); }
    }

    public DownloaderCallbacks Callbacks
    {
        get { return job.GetCallbacks(); }
    }

    public DownloaderCallbacks GetListener()
    {
        return Callbacks;
    }
}
