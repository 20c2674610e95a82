using Launcher.Core;

/// <summary>
/// A remote file and the folder it is downloaded into. A single-file download takes RemoteUrl as
/// the file's address; a launcher file is File.RelativePath under RemoteUrl (or FallbackUrl).
/// </summary>
public class DownloadEntry
{
    public string RemoteUrl;

    public string FallbackUrl;

    public string DestinationFolder;

    public UpdaterDefinitionEntry File;

    public UpdaterDefinitionEntry LocalFileInfo
    {
        get { return File; }
    }

    public long Size
    {
        get { return File.Size; }
    }
}
