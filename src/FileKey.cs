using Launcher.Core;

/// <summary>
/// One output file of a package: where it goes and its entry, which gives its size.
/// </summary>
public class FileKey
{
    public string Path;

    public BuildDefinitionEntry Entry;
}
