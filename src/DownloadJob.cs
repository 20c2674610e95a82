/// <summary>
/// One byte range of a file, first and last byte included.
/// </summary>
public class DownloadJob
{
    public readonly long Start;

    public readonly long End;

    public DownloadFile File { get; }

    public DownloadJob(long start, long end, DownloadFile file)
    {
        Start = start;
        End = end;
        File = file;
    }
}
