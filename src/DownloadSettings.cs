/// <summary>
/// How files are split into byte ranges: about Size / SplitCount bytes a range, within the chunk
/// size limits.
/// </summary>
public class DownloadSettings
{
    public int SplitCount = 4;

    public long MinimumChunkSize = 64 * 1024;

    public long MaximumChunkSize = 4 * 1024 * 1024;

    public int GetSplitCount()
    {
        return SplitCount;
    }

    public long GetMinimumChunkSize()
    {
        return MinimumChunkSize;
    }

    public long GetMaximumChunkSize()
    {
        return MaximumChunkSize;
    }

    public long GetMinJobSize()
    {
        return GetMinimumChunkSize();
    }

    public long GetMaxJobSize()
    {
        return GetMaximumChunkSize();
    }
}
