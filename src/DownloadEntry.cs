/// <summary>
/// A remote file and the folder it is downloaded into.
/// </summary>
public class DownloadEntry
{
    public string RemoteUrl;

    public string DestinationFolder;
}
