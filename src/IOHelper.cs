/*
 * Wraps System.IO calls to create, test, copy and remove directory trees. Removal runs in two
 * stages: ClearDirectory empties a directory, handing each subdirectory to DeleteRecursive to
 * remove bottom-up, and DeleteDirectory then removes the emptied root. Exceptions from every
 * delete step reach the caller.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public static class IOHelper
{
    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public static string GetCurrentDirectory()
    {
        return Directory.GetCurrentDirectory();
    }

    public static bool IsDirectoryEmpty(string path)
    {
        // A missing path throws instead of being reported as empty, and only direct children are
        // listed, so a directory holding just an empty subfolder is not empty.
        if (!Directory.Exists(path))
        {
            throw new DirectoryNotFoundException();
        }

        var directories = Directory.GetDirectories(path);
        var files = Directory.GetFiles(path);
        if (directories.Length == 0 && files.Length == 0)
        {
            return true;
        }

        return false;
    }

    public static void CopyDirectory(string sourceDirectory, string targetDirectory)
    {
        CreateDirectory(targetDirectory);
        // Only files are listed, so empty source subfolders are not recreated, and File.Copy
        // without overwrite throws if a target file already exists.
        var sourceFiles = Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories);
        foreach (var sourceFile in sourceFiles)
        {
            // Only the leading source path is swapped for the target path.
            var targetFile = targetDirectory + sourceFile.Substring(sourceDirectory.Length);
            // With source C:\a, target D:\b and file C:\a\sub\x.txt, the copy goes to
            // D:\b\sub\x.txt after D:\b\sub is created.
            CreateDirectory(Path.GetDirectoryName(targetFile));
            File.Copy(sourceFile, targetFile);
        }
    }

    public static bool DeleteDirectory(string path)
    {
        // The catch only rethrows, so the method returns true on success and otherwise throws; it
        // never returns false.
        try
        {
            ClearDirectory(path);
            Directory.Delete(path);
            return true;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static void ClearDirectory(string path)
    {
        try
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            var directoryInfo = new DirectoryInfo(path);
            foreach (var file in directoryInfo.GetFiles())
            {
                // Deleting a read-only file fails, so the flag is cleared first; the root
                // directory itself is kept.
                file.Attributes &= ~FileAttributes.ReadOnly;
                file.Delete();
            }

            foreach (var subDirectory in directoryInfo.GetDirectories())
            {
                DeleteRecursive(subDirectory.FullName);
            }

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        catch (Exception)
        {
            throw;
        }
    }

    private static void DeleteRecursive(string directory)
    {
        // Children go before their parent because Directory.Delete without recursion needs an
        // empty directory.
        var subDirectories = Directory.GetDirectories(directory);
        foreach (string subDirectory in subDirectories)
        {
            DeleteRecursive(subDirectory);
        }

        var files = Directory.GetFiles(directory);
        foreach (string file in files)
        {
            var fileInfo = new FileInfo(Path.Combine(directory, file));
            File.SetAttributes(fileInfo.FullName, FileAttributes.Normal);
            File.Delete(fileInfo.FullName);
        }

        Directory.Delete(directory);
    }

    public static void Create(string path)
    {
        CreateDirectory(path);
    }

    public static void Delete(string path)
    {
        DeleteDirectory(path);
    }

    public static bool Exists(string path)
    {
        return Directory.Exists(path);
    }
}
