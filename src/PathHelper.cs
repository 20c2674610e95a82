using System;
using System.IO;

/// <summary>
/// Path text operations of the file-system facade.
/// </summary>
public static class PathHelper
{
    public static string GetDirectoryName(string path)
    {
        return Path.GetDirectoryName(path);
    }

    public static string Combine(string first, string second)
    {
        // A rooted second part replaces the first: Combine("a", "/b") gives "/b".
        return Path.Combine(first, second);
    }

    public static string Combine(params string[] parts)
    {
        return Path.Combine(parts);
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    public static string Join(string[] parts)
    {
        // Unlike Combine, Join keeps every part: joining "a" and "/b" gives "a/b".
        return Path.Join(parts);
    }

    public static string GetFolderPath(Environment.SpecialFolder folder)
    {
        return Environment.GetFolderPath(folder);
    }
}
