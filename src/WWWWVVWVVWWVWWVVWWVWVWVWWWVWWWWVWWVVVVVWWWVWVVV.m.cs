/*
 * Wraps local disk access behind FileSystemBase: each method takes the string Value out of its
 * FilePath arguments and passes it to System.IO's File, Directory and FileStream, or to
 * FileHelper, PathHelper and DirectoryHelper. The class has no fields, so calls share no state but
 * the disk itself and need no set order. Many members make the same underlying call under
 * different names, and some forward to other members of the class. ReplaceWithCopy and RewriteFile
 * chain an existence check, delete, move and copy into a step that moves a file aside and copies
 * it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class LocalFileSystem : FileSystemBase
{
    /// <summary>
    /// ReplaceWithCopy and RewriteFile use this as their guard, and the last member of the class
    /// forwards to it.
    /// </summary>
    public bool FileExists(FilePath path)
    {
        return FileHelper.FileExists(path.Value);
    }

    public void SetLastWriteTime(FilePath path, DateTime time)
    {
        // Both setters get the same DateTime, local first and UTC second, so the value written by
        // the later UTC call is the one that stays on the file.
        File.SetLastWriteTime(path.Value, time);
        File.SetLastWriteTimeUtc(path.Value, time);
    }

    public void MoveFile(FilePath source, FilePath destination)
    {
        // Move and MoveTo make this same FileHelper.Move call.
        FileHelper.Move(source.Value, destination.Value);
    }

    public void WriteAllBytes(FilePath path, byte[] bytes)
    {
        // File.WriteAllBytes creates the file or overwrites all of its contents. WriteBytes,
        // SaveBytes, StoreBytes and PutBytes make the same call.
        File.WriteAllBytes(path.Value, bytes);
    }

    public void Move(FilePath source, FilePath destination)
    {
        FileHelper.Move(source.Value, destination.Value);
    }

    public void DeleteFile(FilePath path)
    {
        FileHelper.Delete(path.Value);
    }

    public void Delete(FilePath path)
    {
        FileHelper.Delete(path.Value);
    }

    public FilePath GetDirectoryName(FilePath path)
    {
        // GetParentDirectory uses the same PathHelper call but builds the result with
        // FilePath.Make instead of FromString.
        return FilePath.FromString(PathHelper.GetDirectoryName(path.Value));
    }

    public void WriteBytes(FilePath path, byte[] bytes)
    {
        File.WriteAllBytes(path.Value, bytes);
    }

    public FilePath Combine(string first, string second)
    {
        return FilePath.FromString(PathHelper.Combine(first, second));
    }

    public string GetName(FilePath path)
    {
        return PathHelper.GetFileName(path.Value);
    }

    public Stream CreateFile(FilePath path)
    {
        // File.Create truncates an existing file and returns a read/write stream that the caller
        // must dispose. Create, OpenNew, CreateStream and NewFile do the same.
        return File.Create(path.Value);
    }

    public int CountFiles(FilePath path, string pattern)
    {
        return FileHelper.CountFiles(path.Value, pattern);
    }

    public FilePath JoinPath(string[] parts)
    {
        return FilePath.Parse(PathHelper.Join(parts));
    }

    public void SetAttributes(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.Value, attributes);
    }

    public void SaveBytes(FilePath path, byte[] bytes)
    {
        File.WriteAllBytes(path.Value, bytes);
    }

    public FilePath GetAppDataPath(string name)
    {
        // The roaming application data folder is joined with name, then made absolute. For name
        // "app/settings.json" the result is that folder with app/settings.json under it.
        return FilePath.FromString(FileHelper.GetFullPath(PathHelper.Combine(PathHelper.GetFolderPath(Environment.SpecialFolder.ApplicationData), name)));
    }

    public FilePath Combine(params string[] parts)
    {
        // A call with exactly two strings, such as Combine("a", "b"), binds to the two-string
        // overload above, not to this params form.
        return FilePath.FromString(PathHelper.Combine(parts));
    }

    public string ReadAllText(FilePath path)
    {
        // File.ReadAllText detects the encoding from a byte order mark and falls back to UTF-8.
        return File.ReadAllText(path.Value);
    }

    public void SetFileAttributes(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.Value, attributes);
    }

    public byte[] ReadAllBytes(FilePath path)
    {
        return File.ReadAllBytes(path.Value);
    }

    public FilePath ToPath(string[] parts)
    {
        return FilePath.Create(PathHelper.Join(parts));
    }

    public bool DirectoryExists(FilePath path)
    {
        return DirectoryHelper.Exists(path.Value);
    }

    public FilePath JoinAll(params string[] parts)
    {
        return FilePath.FromString(PathHelper.Join(parts));
    }

    public void ReplaceWithCopy(FilePath path)
    {
        // A missing file is a silent no-op, so neither the backup nor any move or copy happens.
        if (!FileExists(path))
        {
            return;
        }
        FilePath backup = FilePath.FromString(GetBackupPath(path));
        // Any old backup is removed first so that the move below has a free target.
        if (IsExistingFile(backup))
        {
            Remove(backup);
        }
        // The order matters here. The original file is moved to the backup path and then copied
        // back, so path again holds the same bytes, now as a new file, while the backup keeps the
        // moved original.
        Move(path, backup);
        Copy(backup, path);
    }

    public Stream Create(FilePath path)
    {
        return File.Create(path.Value);
    }

    public void WriteAllText(FilePath path, string text)
    {
        // File.WriteAllText replaces any existing contents and writes UTF-8 without a byte order
        // mark. WriteText, SaveText, PutText and StoreText do the same.
        File.WriteAllText(path.Value, text);
    }

    public void GetEntries(FilePath source, FilePath target, out FileEntry[] entries, out Dictionary<string, FileEntry> entriesByPath)
    {
        // FileHelper fills both out arrays. LoadEntries is the same call under another name.
        FileHelper.GetEntries(source.Value, target.Value, out entries, out entriesByPath);
    }

    public Stream OpenNew(FilePath path)
    {
        return File.Create(path.Value);
    }

    public FileEntry[] GetEntries(FilePath path)
    {
        return FileHelper.GetEntries(path.Value);
    }

    public void CopyFile(FilePath source, FilePath destination)
    {
        // Passes true as the third argument, as Copy and CopyOver do. CopyNew is the one copy that
        // passes false.
        FileHelper.Copy(source.Value, destination.Value, true);
    }

    public bool IsFile(FilePath path)
    {
        return FileHelper.IsFile(path.Value);
    }

    public FilePath ToFullPath(FilePath path)
    {
        return FilePath.Of(FileHelper.GetFullPath(path.Value));
    }

    public int CountMatches(FilePath path, string pattern)
    {
        return FileHelper.CountFiles(path.Value, pattern);
    }

    public int FileCount(FilePath path, string pattern)
    {
        return FileHelper.CountFiles(path.Value, pattern);
    }

    public byte[] ReadBytes(FilePath path)
    {
        return File.ReadAllBytes(path.Value);
    }

    public int CountAllFiles(FilePath directory)
    {
        // Goes through FileCount, so it reaches the same FileHelper.CountFiles call that
        // CountFiles and CountMatches make.
        return FileCount(directory, "");
    }

    public Stream Open(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        // With the defaults, a missing file is created and other handles may read and write it at
        // the same time. OpenStream is identical.
        return new FileStream(path.Value, mode, access, share);
    }

    public Stream CreateStream(FilePath path)
    {
        return File.Create(path.Value);
    }

    public bool IsDirectory(FilePath path)
    {
        // IsDirectory, DirectoryExists and HasDirectory all ask DirectoryHelper.Exists.
        return DirectoryHelper.Exists(path.Value);
    }

    public void RewriteFile(FilePath path)
    {
        // Same sequence as ReplaceWithCopy, built from the aliases GetBackupFileName, HasFile,
        // MoveFile and CopyOver.
        if (!FileExists(path))
        {
            return;
        }
        FilePath backup = FilePath.Build(GetBackupFileName(path));
        // The stale backup is deleted before the move so the move target is free.
        if (HasFile(backup))
        {
            Remove(backup);
        }
        // Moving first and then copying back leaves the original at the backup path and a fresh
        // copy at path.
        MoveFile(path, backup);
        CopyOver(backup, path);
    }

    public void RenameFile(FilePath source, FilePath destination)
    {
        FileHelper.Rename(source.Value, destination.Value);
    }

    public bool HasDirectory(FilePath path)
    {
        return DirectoryHelper.Exists(path.Value);
    }

    public string ReadText(FilePath path)
    {
        return File.ReadAllText(path.Value);
    }

    public void WriteText(FilePath path, string text)
    {
        File.WriteAllText(path.Value, text);
    }

    public int CountTempFiles(FilePath directory)
    {
        // Counts the files in directory that match the "*.temp.delete_me" pattern, through
        // FileCount.
        return FileCount(directory, "*.temp.delete_me");
    }

    public FilePath CombinePath(string first, string second)
    {
        return FilePath.Parse(PathHelper.Combine(first, second));
    }

    public string LoadText(FilePath path)
    {
        return File.ReadAllText(path.Value);
    }

    /// <summary>
    /// Holds no state, so instances need no setup.
    /// </summary>
    public LocalFileSystem()
    {
    }

    public FilePath CombineAll(string[] parts)
    {
        return FilePath.Make(PathHelper.Combine(parts));
    }

    public void Copy(FilePath source, FilePath destination)
    {
        FileHelper.Copy(source.Value, destination.Value, true);
    }

    public void CreateDirectory(FilePath path)
    {
        DirectoryHelper.Create(path.Value);
    }

    public bool Exists(FilePath path, bool strict = false)
    {
        // strict is passed through unchanged; its meaning is decided by FileHelper.Exists.
        return FileHelper.Exists(path.Value, strict);
    }

    public Stream OpenStream(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.Value, mode, access, share);
    }

    public long GetLength(FilePath path)
    {
        return FileHelper.GetLength(path.Value);
    }

    public void MoveTo(FilePath source, FilePath destination)
    {
        FileHelper.Move(source.Value, destination.Value);
    }

    public void StoreBytes(FilePath path, byte[] bytes)
    {
        File.WriteAllBytes(path.Value, bytes);
    }

    public Stream NewFile(FilePath path)
    {
        return File.Create(path.Value);
    }

    public void SetModifiedTime(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.Value, time);
        File.SetLastWriteTimeUtc(path.Value, time);
    }

    public void CopyNew(FilePath source, FilePath destination)
    {
        // Unlike Copy, CopyOver and CopyFile, this passes false to FileHelper.Copy.
        FileHelper.Copy(source.Value, destination.Value, false);
    }

    public void Touch(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.Value, time);
        File.SetLastWriteTimeUtc(path.Value, time);
    }

    public FilePath ResolvePath(FilePath path)
    {
        return FilePath.From(FileHelper.GetFullPath(path.Value));
    }

    public FileEntry[] ListEntries(FilePath path)
    {
        return FileHelper.GetEntries(path.Value);
    }

    public FilePath FromParts(string[] parts)
    {
        return FilePath.Wrap(PathHelper.Join(parts));
    }

    public FilePath BuildPath(string[] parts)
    {
        return FilePath.Wrap(PathHelper.Combine(parts));
    }

    public void LoadEntries(FilePath source, FilePath target, out FileEntry[] entries, out Dictionary<string, FileEntry> entriesByPath)
    {
        FileHelper.GetEntries(source.Value, target.Value, out entries, out entriesByPath);
    }

    public byte[] LoadBytes(FilePath path)
    {
        return File.ReadAllBytes(path.Value);
    }

    public bool IsExistingFile(FilePath path)
    {
        return FileHelper.IsFile(path.Value);
    }

    public void Remove(FilePath path)
    {
        FileHelper.Delete(path.Value);
    }

    public FilePath[] GetFiles(FilePath directory)
    {
        // Lists with the "*" pattern, wraps each returned string in a FilePath and collects the
        // results into an array.
        return FileHelper.GetFiles(directory.Value, "*").Select(file => FilePath.FromString(file)).ToArray();
    }

    public void SaveText(FilePath path, string text)
    {
        File.WriteAllText(path.Value, text);
    }

    public void AppendAllText(FilePath path, string text)
    {
        // Unlike the write methods, this goes through FileHelper instead of File, and adds to the
        // file rather than replacing its text.
        FileHelper.AppendAllText(path.Value, text);
    }

    public string GetFileName(FilePath path)
    {
        return PathHelper.GetFileName(path.Value);
    }

    public void PutText(FilePath path, string text)
    {
        File.WriteAllText(path.Value, text);
    }

    public FilePath GetParentDirectory(FilePath path)
    {
        return FilePath.Make(PathHelper.GetDirectoryName(path.Value));
    }

    public string GetBackupFileName(FilePath path)
    {
        // GetBackupPath makes the same call. ReplaceWithCopy and RewriteFile each use one of the
        // two.
        return FileHelper.GetBackupPath(path.Value);
    }

    public string GetBackupPath(FilePath path)
    {
        return FileHelper.GetBackupPath(path.Value);
    }

    public void DeleteDirectory(FilePath path)
    {
        DirectoryHelper.Delete(path.Value);
    }

    public FileEntry GetEntry(FilePath path)
    {
        return FileHelper.GetEntry(path.Value);
    }

    public FilePath JoinPaths(string first, string second)
    {
        return FilePath.Get(PathHelper.Combine(first, second));
    }

    public FilePath GetCurrentDirectory()
    {
        // Directory.GetCurrentDirectory is process-wide, so the result changes if anything in the
        // process changes the working directory. GetWorkingDirectory repeats this with
        // FilePath.New.
        return FilePath.FromString(FileHelper.GetFullPath(Directory.GetCurrentDirectory()));
    }

    public bool IsRegularFile(FilePath path)
    {
        return FileHelper.IsFile(path.Value);
    }

    public void CopyOver(FilePath source, FilePath destination)
    {
        FileHelper.Copy(source.Value, destination.Value, true);
    }

    public FilePath GetWorkingDirectory()
    {
        return FilePath.New(FileHelper.GetFullPath(Directory.GetCurrentDirectory()));
    }

    public bool HasFile(FilePath path)
    {
        return FileHelper.IsFile(path.Value);
    }

    public void PutBytes(FilePath path, byte[] bytes)
    {
        File.WriteAllBytes(path.Value, bytes);
    }

    public void StoreText(FilePath path, string text)
    {
        File.WriteAllText(path.Value, text);
    }

    public string GetText(FilePath path)
    {
        return File.ReadAllText(path.Value);
    }

    /// <summary>
    /// ToFullPath and ResolvePath make the same FileHelper call but wrap the result with
    /// FilePath.Of and FilePath.From.
    /// </summary>
    public FilePath GetFullPath(FilePath path)
    {
        return FilePath.FromString(FileHelper.GetFullPath(path.Value));
    }

    public void EnsureDirectory(FilePath path)
    {
        DirectoryHelper.Create(path.Value);
    }

    /// <summary>
    /// Same steps as GetAppDataPath, under the local application data folder.
    /// </summary>
    public FilePath GetSpecialFolderPath(string name)
    {
        // The only difference from GetAppDataPath is the LocalApplicationData folder and the
        // FilePath.ForPath factory.
        return FilePath.ForPath(FileHelper.GetFullPath(PathHelper.Combine(PathHelper.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name)));
    }

    public void RemoveDirectory(FilePath path)
    {
        DirectoryHelper.Delete(path.Value);
    }

    public FilePath CombinePaths(string first, string second)
    {
        // Binds to the two-string Combine overload, as GetFile and GetUpdaterFile do.
        return Combine(first, second);
    }

    public FilePath GetFile(string directory, string relativePath)
    {
        return Combine(directory, relativePath);
    }

    public FilePath GetDirectory(FilePath path)
    {
        // Forwards to GetParentDirectory, so the result is built with FilePath.Make.
        return GetParentDirectory(path);
    }

    public Stream GetFileStream(FilePath path, FileMode mode, FileAccess access, FileShare share)
    {
        // All four arguments are passed explicitly, so Open's default values never apply here.
        // OpenFile forwards the same way.
        return Open(path, mode, access, share);
    }

    public Stream OpenFile(FilePath path, FileMode mode, FileAccess access, FileShare share)
    {
        return Open(path, mode, access, share);
    }

    public void WVVWWWVWVVVVVWWVWVVVWVVWVWVVWWWVWWVVVWWWWWVVVWV(FilePath path)
    {
        // Forwards to CreateDirectory, the same DirectoryHelper.Create call that EnsureDirectory
        // makes.
        CreateDirectory(path);
    }

    public void WVWVVWWWWWWWVWWVVWWWVVWVVVWVVWVWVVVWWWWWVWWVVWW(FilePath path)
    {
        // Forwards to Delete, the FileHelper.Delete call that DeleteFile and Remove also make.
        Delete(path);
    }

    public void VWWWWVWVWVVVVWVWWWVVVVWVWVWWWWWWWVVVVWVWVVVVWVW(FilePath path)
    {
        // Forwards to DeleteDirectory, which shares DirectoryHelper.Delete with RemoveDirectory.
        DeleteDirectory(path);
    }

    public FilePath WWVWVWVVWWVWWWVWVVVWWVWVWWWWVVWVWWWWVWVWWVVVVWW(string first, string second)
    {
        // Binds to the two-string Combine overload.
        return Combine(first, second);
    }

    public void WWWWVWWVWWVWWWWVWVVWWVWWWWVVWWWVVWVVWVVWWVVWWVW(FilePath source, FilePath destination)
    {
        // Forwards to Copy, which passes true to FileHelper.Copy.
        Copy(source, destination);
    }

    public void WWWWWWWWWWWVVVWWWVWWWWWWWWWVWVVVWVVVVWWVVVVVVVV(FilePath source, FilePath destination)
    {
        // Forwards to Move, which calls FileHelper.Move.
        Move(source, destination);
    }

    public void WVVVVVVVWVVWWVWVVVWWVWWWVVVVVVWWWWWWVWWWVWWWWWV(FilePath path, FileAttributes attributes)
    {
        // Forwards to SetAttributes, which calls File.SetAttributes.
        SetAttributes(path, attributes);
    }

    public void WWVWWVWVVWWWWWWWVVWVWVVVWVVWWWWWWVWVVVVVWVVVVVW(FilePath path, DateTime time)
    {
        // Forwards to SetLastWriteTime, so the time is set through both the local and the UTC
        // setter.
        SetLastWriteTime(path, time);
    }

    public FilePath GetUpdaterFile(string directory, string name)
    {
        return Combine(directory, name);
    }

    public string Resolve(FilePath path)
    {
        // Returns only the file name part, through GetFileName and PathHelper.GetFileName, not a
        // full or resolved path.
        return GetFileName(path);
    }

    public string VVWWWWVWWVVVVWWVVWVVWVVWVWVVVWWVWVVVWVWWVWWVWWV(FilePath path)
    {
        // Forwards to GetFileName, like Resolve.
        return GetFileName(path);
    }

    public bool WWVWVWWVVWVWVVVVWWVWWWWVWVWWVVVVVWWWWVWVWVVVVWV(FilePath path)
    {
        // Forwards to FileExists, the FileHelper.FileExists check.
        return FileExists(path);
    }

    public Stream WVWVWWVVVVWVWVVVVWWVWVWVWWVVVVWWWWVWWWWVVWWVWWW(FilePath path)
    {
        // Forwards to CreateFile, so an existing file is truncated and the caller owns the
        // returned stream.
        return CreateFile(path);
    }
}
