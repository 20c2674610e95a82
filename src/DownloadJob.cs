using System.Collections.Generic;
using Launcher.Core;

/// <summary>
/// A download job: one byte range of a file (first and last byte included), a whole file, or a
/// batch of file ranges downloaded together with its callbacks.
/// </summary>
public class DownloadJob
{
    public readonly long Start;

    public readonly long End;

    public DownloadFile File { get; }

    /// <summary>
    /// A range job sets only Start, End and File. The whole-file fields stay null.
    /// </summary>
    public DownloadJob(long start, long end, DownloadFile file)
    {
        Start = start;
        End = end;
        File = file;
    }

    /// <summary>
    /// Where the file comes from, where it goes, and its entry (its size and hash).
    /// </summary>
    public readonly string RemoteUrl;

    public readonly string RelativePath;

    public readonly string Path;

    public readonly BuildDefinitionEntry Entry;

    /// <summary>
    /// A whole-file job leaves Start and End at 0 and File null.
    /// </summary>
    public DownloadJob(string remoteUrl, string fallbackUrl, string relativePath, string path, BuildDefinitionEntry entry)
    {
        RemoteUrl = remoteUrl;
        RelativePath = relativePath;
        Path = path;
        Entry = entry;
    }

    public BuildDefinitionEntry Checksum
    {
        get { return Entry; }
    }

    /// <summary>
    /// Batch state starts as null and 0, whichever constructor is used.
    /// </summary>
    private DownloaderCallbacks callbacks;

    private DownloadQueue chunks;

    private int attempt;

    public DownloadJob()
    {
    }

    public void SetCallbacks(DownloaderCallbacks value)
    {
        callbacks = value;
    }

    public DownloaderCallbacks GetCallbacks()
    {
        return callbacks;
    }

    public void SetChunks(DownloadQueue value)
    {
        chunks = value;
    }

    public DownloadQueue GetChunks()
    {
        return chunks;
    }

    public void SetAttempt(int value)
    {
        attempt = value;
    }

    public int GetAttempt()
    {
        return attempt;
    }

    public string WVWVWVWWVWVVVWVWVVVWWWWVWVVVVVVVVVVVWVWWVVWVVVW
    {
        // The folder part of Path. A null Path gives null.
        get { return System.IO.Path.GetDirectoryName(Path); }
    }

    public string WVWWVVVVWWWWWWVWWWWVVVWWWVVWWWVWVWWVWVVWWWWWVWW
    {
        get { return Path; }
    }

    public DownloaderCallbacks VWVWWVVVVWWWVWWVWWVWVVWVWWVVWVVWWWVWVWWVVWWWWVV
    {
        set { callbacks = value; }
    }

    public DownloadQueue VWVWWWWVWVWWWVVVWVWVWVWWWVWVWWWVWWVVVVWWVVVVVVW
    {
        set { chunks = value; }
    }

    public int WVWVVVVWVVVVVWWWWVWWVWWVVWVVVWVVVVVWWVWVWWVVVVW
    {
        set { attempt = value; }
    }

    public void WVWWWVWVWWVWVWWVWWWVWVVWVWWVWVVWVVVVVVVWWWVWVWV(DownloaderCallbacks value)
    {
        SetCallbacks(value);
    }

    public void VVWWVVWVWVVWVVVVWVWVWVVWWWWWWVWWWWWVVWVVWVWVVVW(int value)
    {
        SetAttempt(value);
    }

    /// <summary>
    /// A batch is complete when no file is left in its queue.
    /// </summary>
    public bool IsCompleted()
    {
        // The queue must be set first. It reads complete as soon as the last chunk is taken, even
        // while that chunk is still downloading.
        return chunks.IsCompleted;
    }

    public DownloadJob GetCheckState()
    {
        // This and the other state and queue getters return the same objects, not copies.
        return this;
    }

    public DownloadJob GetDownloadState()
    {
        return this;
    }

    public DownloadQueue GetCheckQueue()
    {
        return chunks;
    }

    public DownloadQueue GetDownloadQueue()
    {
        return chunks;
    }

    public DownloadQueue GetDownloadList()
    {
        return chunks;
    }

    public DownloadQueue GetFailedDownloads()
    {
        // The failures queue is created on first use and kept, so repeated calls share it.
        return chunks.GetFailures();
    }

    public DownloadQueue GetFailedList()
    {
        return GetFailedDownloads();
    }

    public DownloaderCallbacks GetCheckStartedEvents()
    {
        // Every event getter returns the same callbacks object.
        return callbacks;
    }

    public DownloaderCallbacks GetCheckCompletedEvents()
    {
        return callbacks;
    }

    public DownloaderCallbacks GetDownloadStartedEvents()
    {
        return callbacks;
    }

    public DownloaderCallbacks GetDownloadCompletedEvents()
    {
        return callbacks;
    }

    public DownloaderCallbacks GetProgressEvents()
    {
        return callbacks;
    }

    public int GetCheckStartedSource()
    {
        // Every source getter returns the attempt number.
        return attempt;
    }

    public int GetCheckCompletedSource()
    {
        return attempt;
    }

    public int GetDownloadSource()
    {
        return attempt;
    }
}
