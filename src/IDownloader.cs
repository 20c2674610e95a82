using System;

/// <summary>
/// Downloads files from the update server.
/// </summary>
public interface IDownloader
{
    void Download(string remoteUrl, string localPath, Action<long> bytesProgress);

    void Cancel();

    event EventHandler DownloadComplete;

    DownloadMetrics DownloadSpeedMeter { get; }

    void VWVVWWWVWVVWWVVVVWWVVVVWWVWWVVWWWWVWVWVWVVVVVWV(string remoteUrl, string localPath, Action<long> bytesProgress);

    void DownloadFile(string remoteUrl, string localPath, Action<long> bytesProgress);
}
