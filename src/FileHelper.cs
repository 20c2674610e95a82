using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// File operations of the file-system facade, on path strings.
/// </summary>
public static class FileHelper
{
    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static bool IsFile(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Strict asks for a file; otherwise a folder counts too.
    /// </summary>
    public static bool Exists(string path, bool strict)
    {
        return File.Exists(path) || (!strict && Directory.Exists(path));
    }

    public static void Move(string source, string destination)
    {
        File.Move(source, destination);
    }

    public static void Rename(string source, string destination)
    {
        File.Move(source, destination);
    }

    public static void Delete(string path)
    {
        File.Delete(path);
    }

    public static void Copy(string source, string destination, bool overwrite)
    {
        File.Copy(source, destination, overwrite);
    }

    public static int CountFiles(string directory, string pattern)
    {
        return Directory.GetFiles(directory, pattern).Length;
    }

    public static IEnumerable<string> GetFiles(string directory, string pattern)
    {
        return Directory.GetFiles(directory, pattern);
    }

    public static string GetFullPath(string path)
    {
        return Path.GetFullPath(path);
    }

    public static long GetLength(string path)
    {
        return new FileInfo(path).Length;
    }

    public static void AppendAllText(string path, string text)
    {
        File.AppendAllText(path, text);
    }

    public static string GetBackupPath(string path)
    {
        return path + ".bak";
    }

    public static FileEntry GetEntry(string path)
    {
        FileInfo info = new FileInfo(path);
        return new FileEntry { RelativePath = info.Name, Size = info.Length, LastWriting = info.LastWriteTimeUtc };
    }

    /// <summary>
    /// Every file under the folder, with paths relative to it.
    /// </summary>
    public static FileEntry[] GetEntries(string directory)
    {
        string[] files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
        FileEntry[] entries = new FileEntry[files.Length];
        for (int i = 0; i < files.Length; i++)
        {
            entries[i] = GetEntry(files[i]);
            entries[i].RelativePath = Path.GetRelativePath(directory, files[i]);
        }

        return entries;
    }

    /// <summary>
    /// The files under the source folder, and those under the target folder by relative path, so
    /// the two can be compared.
    /// </summary>
    public static void GetEntries(string source, string target, out FileEntry[] entries, out Dictionary<string, FileEntry> entriesByPath)
    {
        entries = GetEntries(source);
        entriesByPath = new Dictionary<string, FileEntry>();
        if (Directory.Exists(target))
        {
            foreach (FileEntry entry in GetEntries(target))
            {
                entriesByPath[entry.RelativePath] = entry;
            }
        }
    }
}
