/// <summary>
/// One byte range of a file to download, first and last byte included.
/// </summary>
public class DownloadChunk
{
    public readonly DownloadJob Entry;

    public readonly long Start;

    public readonly long End;

    public DownloadChunk(DownloadJob entry, long start, long end)
    {
        Entry = entry;
        Start = start;
        End = end;
    }

    public long GetSize()
    {
        return End - Start + 1;
    }

    public DownloadJob DownloadJob
    {
        get { return Entry; }
    }

    public long RangeStart
    {
        get { return Start; }
    }

    public long RangeEnd
    {
        get { return End; }
    }

    public DownloadJob Definition
    {
        get { return Entry; }
    }

    public string BaseUrl
    {
        get { return Entry.RemoteUrl; }
    }

    public int Timeout = 30000;
}
