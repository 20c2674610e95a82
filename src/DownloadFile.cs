using Launcher.Core;

/// <summary>
/// A file to download in byte ranges; Info holds its size.
/// </summary>
public class DownloadFile
{
    public readonly BuildDefinitionEntry Info;

    public DownloadFile(BuildDefinitionEntry info)
    {
        Info = info;
    }
}
