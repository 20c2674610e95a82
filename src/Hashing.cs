using System.IO;
using System.Security.Cryptography;

/// <summary>
/// The SHA1 hash of a file, as lower-case hex.
/// </summary>
public static class Hashing
{
    public static string GetFileHash(string path, FileSystem fileSystem)
    {
        using (Stream stream = fileSystem.Open(FilePath.Create(path), FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return System.Convert.ToHexStringLower(SHA1.HashData(stream));
        }
    }

    public static string VWWVVVVWVVVWVVWWVWVWWVVWWWWWVWWWWVVVVWVWVWWWVVV(string path, FileSystem fileSystem)
    {
        return GetFileHash(path, fileSystem);
    }

    public static string CalculateHash(string path, FileSystem fileSystem)
    {
        return GetFileHash(path, fileSystem);
    }
}
