/// <summary>
/// Watches a background download.
/// </summary>
public interface IDownloadObserver
{
}
