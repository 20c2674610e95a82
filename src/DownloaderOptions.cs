/// <summary>
/// How a downloader runs.
/// </summary>
public class DownloaderOptions
{
    public int MaxConcurrentDownloads { get; set; }
}
