using System;

/// <summary>
/// What a chunked download reports: a file started, bytes received, a file completed.
/// </summary>
public class DownloaderCallbacks
{
    public readonly Action<DownloadJob, int> OnEntryStarted;

    public readonly Action<DownloadJob, int> OnEntryCompleted;

    public readonly Action<long> OnProgress;

    public DownloaderCallbacks(Action<DownloadJob, int> onEntryStarted, Action<DownloadJob, int> onEntryCompleted, Action<long> onProgress)
    {
        OnEntryStarted = onEntryStarted;
        OnEntryCompleted = onEntryCompleted;
        OnProgress = onProgress;
    }

    public Action<DownloadJob, int> OnJobUpdate
    {
        get { return OnEntryStarted; }
    }

    public Action<DownloadJob, int> OnJobComplete
    {
        get { return OnEntryCompleted; }
    }

    public Action<DownloadJob, int> FileStarted
    {
        get { return OnEntryStarted; }
    }

    public Action<DownloadJob, int> FileCompleted
    {
        get { return OnEntryCompleted; }
    }

    public Action<long> DownloadProgressChanged
    {
        get { return OnProgress; }
    }
}
