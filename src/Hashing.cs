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
            using (SHA1 sha1 = SHA1.Create())
            {
                return System.BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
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
