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

    public readonly string Path;

    public readonly BuildDefinitionEntry Entry;

    public DownloadJob(string remoteUrl, string fallbackUrl, string relativePath, string path, BuildDefinitionEntry entry)
    {
        RemoteUrl = remoteUrl;
        Path = path;
        Entry = entry;
    }

    public BuildDefinitionEntry Checksum
    {
        get { return Entry; }
    }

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
}
