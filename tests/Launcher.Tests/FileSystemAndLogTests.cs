using System;
using System.IO;
using System.Linq;
using Xunit;

public class FileSystemAndLogTests
{
    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    private static string[] WriteLog(bool debugMode)
    {
        // The Logs folder does not exist yet; writing the log has to create it.
        string logPath = Path.Combine(NewFolder(), "Logs", "launcher.log");
        // Disposing the logger before reading makes sure every line is on disk.
        using (Logger logger = new Logger(new LocalFileSystem(), logPath, debugMode))
        {
            logger.Info("started");
            logger.Warning("slow");
            logger.Debug("details");
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (InvalidOperationException e)
            {
                logger.Error(e, "failed");
            }
        }

        return File.ReadAllLines(logPath);
    }

    [Fact]
    public void LogFileGetsTimestampedLinesAndDebugOnlyInDebugMode()
    {
        string[] lines = WriteLog(false);
        // Without debug mode the Debug line is dropped. The error line is followed by the
        // exception message on its own line and then a stack line naming WriteLog.
        Assert.Equal(5, lines.Length);
        Assert.Matches(@"^\[.+\] started$", lines[0]);
        Assert.Matches(@"^\[.+\] slow$", lines[1]);
        Assert.Matches(@"^\[.+\] failed$", lines[2]);
        Assert.Equal("boom", lines[3]);
        Assert.Contains(nameof(WriteLog), lines[4]);

        string[] debugLines = WriteLog(true);
        // Debug mode adds a level tag and the caller as [file::method@line] to each line.
        Assert.Matches(@"^\[.+\] \[INF\] \[FileSystemAndLogTests.cs::WriteLog@\d+\] started$", debugLines[0]);
        Assert.Contains("[WRN]", debugLines[1]);
        Assert.EndsWith("[DBG] [FileSystemAndLogTests.cs::WriteLog@" + debugLines[2].Split('@')[1], debugLines[2]);
        Assert.Contains("[ERR]", debugLines[3]);
        Assert.Equal("boom", debugLines[4]);
        Assert.Contains(nameof(WriteLog), debugLines[5]);

        string updaterLog = Path.Combine(NewFolder(), "updater.log");
        new UpdatingContext(new LocalFileSystem(), updaterLog, true).HandleFileDescriptorDecodeError("bad descriptor");
        // The context is never disposed, so its log may still be open for writing; ReadWrite
        // sharing lets this read go through.
        using (StreamReader reader = new StreamReader(new FileStream(updaterLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            Assert.NotEmpty(reader.ReadToEnd());
        }
    }

    [Fact]
    public void LocalFileSystemWorksOnFiles()
    {
        string folder = NewFolder();
        LocalFileSystem files = new LocalFileSystem();
        FilePath text = files.CombinePaths(folder, "a.txt");
        files.WriteAllText(text, "hello");
        Assert.Equal("hello", files.ReadAllText(text));
        Assert.EndsWith("Game", files.GetSpecialFolderPath("Game").FullPath);

        FilePath sub = files.Combine(folder, "sub");
        files.CreateDirectory(sub);
        FilePath copy = files.Combine(sub.FullPath, "b.txt");
        files.Copy(text, copy);
        FilePath moved = files.Combine(folder, "c.txt");
        files.Move(copy, moved);
        Assert.False(files.FileExists(copy));
        Assert.Equal("hello", files.ReadAllText(moved));
        Assert.Equal(folder, files.GetDirectory(moved).FullPath);
        Assert.Equal("c.txt", files.GetFileName(moved));

        DateTime time = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        files.SetLastWriteTime(moved, time);
        // The time is given in UTC and compared against GetLastWriteTimeUtc, so the local time
        // zone cannot shift it.
        files.SetAttributes(moved, FileAttributes.ReadOnly);
        Assert.Equal(time, File.GetLastWriteTimeUtc(moved.FullPath));
        Assert.True(File.GetAttributes(moved.FullPath).HasFlag(FileAttributes.ReadOnly));
        // Cleared again so the file can be deleted below; read-only files block deletion on
        // Windows.
        files.SetAttributes(moved, FileAttributes.Normal);

        Assert.Equal(new[] { "a.txt", "c.txt" }, files.GetFiles(FilePath.Create(folder)).Select(f => files.GetFileName(f)).OrderBy(n => n));
        // "sub" still exists here, empty, so a count of two means the subfolder is not listed.
        Assert.Equal(2, files.ListEntries(FilePath.Create(folder)).Length);

        files.Delete(moved);
        files.DeleteDirectory(sub);
        Assert.False(files.FileExists(moved));
        Assert.False(files.DirectoryExists(sub));
        Directory.Delete(folder, true);
    }
}
