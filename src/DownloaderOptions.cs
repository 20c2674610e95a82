using System.Threading.Tasks;

/// <summary>
/// How a downloader runs.
/// </summary>
public class DownloaderOptions : LauncherSettings
{
    public int MaxConcurrentDownloads { get; set; }

    public DownloaderOptions()
    {
    }

    public DownloaderOptions(Task[] workers)
    {
        MaxConcurrentDownloads = workers.Length;
    }
}
