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

    public int MaxRetries = 3;

    public int RetryDelay = 100;

    public int MaxThreads = 4;

    public int ChunkSize
    {
        get { return (int)MaximumChunkSize; }
    }

    public int RetriesAmount
    {
        get { return MaxRetries; }
    }

    public int GetRetriesAmount()
    {
        return MaxRetries;
    }

    public int GetMaxRetries()
    {
        return MaxRetries;
    }

    public int GetRetryLimit()
    {
        return MaxRetries;
    }

    public int GetRetryDelayIncrement()
    {
        return RetryDelay;
    }

    public int GetRetryInterval()
    {
        return RetryDelay;
    }

    /// <summary>
    /// Tries a file gets before its download gives up.
    /// </summary>
    public int MaxDownloadRetries()
    {
        return MaxRetries;
    }

    public int MaxDownloadAttempts()
    {
        return MaxDownloadRetries();
    }

    /// <summary>
    /// The wait after a failed try, in milliseconds, is the base delay plus the step times the
    /// number of tries.
    /// </summary>
    public int RetryBaseDelay()
    {
        return RetryDelay;
    }

    public int RetryDelayStep()
    {
        return RetryDelay;
    }

    public int MaxConcurrentDownloads()
    {
        return MaxThreads;
    }

    public int WVVWWWVWVVVVWWVVVWVWWVVWVWVWVWVVWVWVVVWWVVWWVWV
    {
        get { return MaxThreads; }
    }

    public int MaxDownloadThreads
    {
        get { return MaxThreads; }
    }

    /// <summary>
    /// A whole file is read into one buffer of this size.
    /// </summary>
    public int BufferSize
    {
        get { return ChunkSize; }
    }

    public int MaximumDownloadAttempts
    {
        get { return MaxRetries; }
    }

    public int MaximumDownloadRetries
    {
        get { return MaxRetries; }
    }

    public int DownloadPollWaitTime
    {
        get { return RetryDelay; }
    }

    public int DownloadWaitTime
    {
        get { return RetryDelay; }
    }
}
