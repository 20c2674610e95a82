using System.IO;

/// <summary>
/// A path on the local disk: the full path, and the folder it was resolved from.
/// </summary>
public class FilePath
{
    public readonly string BasePath;

    public readonly string FullPath;

    public FilePath(string basePath, string fullPath)
    {
        BasePath = basePath;
        FullPath = fullPath;
    }

    public string Value
    {
        get { return FullPath; }
    }

    public string Path
    {
        get { return FullPath; }
    }

    /// <summary>
    /// The path as given; its folder is the base path.
    /// </summary>
    public static FilePath Create(string path)
    {
        return new FilePath(System.IO.Path.GetDirectoryName(path), path);
    }

    public static FilePath Build(string path) { return Create(path); }

    public static FilePath ForPath(string path) { return Create(path); }

    public static FilePath From(string path) { return Create(path); }

    public static FilePath FromAddress(string path) { return Create(path); }

    public static FilePath FromDirectory(string path) { return Create(path); }

    public static FilePath FromFile(string path) { return Create(path); }

    public static FilePath FromFolder(string path) { return Create(path); }

    public static FilePath FromLink(string path) { return Create(path); }

    public static FilePath FromLocal(string path) { return Create(path); }

    public static FilePath FromLocation(string path) { return Create(path); }

    public static FilePath FromPath(string path) { return Create(path); }

    public static FilePath FromRemote(string path) { return Create(path); }

    public static FilePath FromSource(string path) { return Create(path); }

    public static FilePath FromString(string path) { return Create(path); }

    public static FilePath FromTarget(string path) { return Create(path); }

    public static FilePath FromUri(string path) { return Create(path); }

    public static FilePath FromUrl(string path) { return Create(path); }

    public static FilePath Get(string path) { return Create(path); }

    public static FilePath Make(string path) { return Create(path); }

    public static FilePath New(string path) { return Create(path); }

    public static FilePath Of(string path) { return Create(path); }

    public static FilePath Parse(string path) { return Create(path); }

    public static FilePath Wrap(string path) { return Create(path); }


    public static FilePath VVWVWWWWVVWVWWWWWWVVVVVWVVWVVVWVVWVWWVWWVWVWWWV(string path) { return Create(path); }

    public static FilePath VWWWWVVVWWVVVVWVWWVWVVVWVWVVWVVVVWWVWVWWVWVWWVW(string path) { return Create(path); }

    public static FilePath WWVWWWVVWWVWWVWWWVWVWVVVVVWVVVVVVWVVVWWVVWWVVWW(string path) { return Create(path); }

    public static FilePath WWWVWWWWVVWWVVWWVWWWWWVWVVWWVVWWWWWWWWWWVVWVWWW(string path) { return Create(path); }

    public static FilePath VVVWVVVWWVWWVVWVWWVWWVWWVVVVWWVWVVWWWVWWWWWWWVV(string path) { return Create(path); }

    public static FilePath VVWVWWVWVWVVWVWWVWVVVWWWWWWWWWWVVWWVVWWWWWVWWVW(string path) { return Create(path); }

    public static FilePath VVWVWWVWWWVWVVVVWWVVWWVWVWVVVWWWWWWWVWVVVWWWVVV(string path) { return Create(path); }

    public static FilePath VWVVWVWVVWVWWWVVWVWVVVVWVVVWWVVWVWWVVWVVVVWVVWW(string path) { return Create(path); }

    public static FilePath VWVWVVWWVVWWVWVWWWVWVWVWVVVVVWWVWVWWWVWVWWWWWWV(string path) { return Create(path); }

    public static FilePath VWWVVWWWWVWWWWVWWWVWWWWVVWWWVWVVWVWWVVWWWVWVWVV(string path) { return Create(path); }

    public static FilePath VWWVWVVVWVVWWVWWVWVVVWVVVWVVVWWWWVWWVWWWVVWWWWV(string path) { return Create(path); }

    public static FilePath VWWVWWWWWWWVWVWVWVWWVWVWVWWVWWWWWVWWWWVVVVVWVVW(string path) { return Create(path); }

    public static FilePath VWWWWWWVVWWWVVWWWVVWWVWVVWWWVWWVVWVWVWWWWVVVWWV(string path) { return Create(path); }

    public static FilePath WVVVWWWVVVWVVVVVWVVVWVWWVWVVVVWWWWVVWVWVWVWVWWW(string path) { return Create(path); }

    public static FilePath WVVWVWWVWVVWVVWVVWVVVVWVVVVWVVWWVWWVVVWVVVWVVVW(string path) { return Create(path); }

    public static FilePath WVWVWVWVVWVVVVWVWWVWWWWVWWWVWVWVWVWWVVWVVVVWWVW(string path) { return Create(path); }

    public static FilePath WWVWVVVWWWWWWWVWWVWWVVWVWVVVWWVVWVWVWVVVVVWVWWW(string path) { return Create(path); }

    public static FilePath WWVWWWWWVWWVVWVVWVWWWWWWWWVVWVVVWWWWWWVVWWWVWWV(string path) { return Create(path); }

    public static FilePath WWWVWWVVWVVVWWVWVVVWVVWWVWWWVVVVWWWVWWVWVWWWVVW(string path) { return Create(path); }

    public string WVVWWWVVWWVVWWWWVVVWVWWVVWVWWVWWWWVWWWVVWWVVVWW
    {
        get { return FullPath; }
    }
    public override string ToString()
    {
        return FullPath;
    }
}
