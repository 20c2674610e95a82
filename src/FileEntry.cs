using System;

/// <summary>
/// One file found under a folder: its path relative to that folder, its size and last write time.
/// </summary>
public class FileEntry
{
    public string RelativePath;

    public long Size;

    public DateTime LastWriting;
}
