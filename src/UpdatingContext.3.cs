/*
 * Writes launcher and patcher log lines to one file that the constructor opens through the
 * injected FileSystem. Each public logging method passes its message, a tag and call-site details
 * to one of ten private formatters, and all ten hand the work unchanged to
 * ValidateDownloadedResult, which stamps the line with the current UTC time. The canLog flag set
 * by the constructor is shared state. Log, LogErrorStackTrace, HandleSafeUpdaterUpdate,
 * HandleFileDescriptorDecodeError and ShowMetrics return without writing when it is false; the
 * other methods always write. The flag also picks which format ValidateDownloadedResult builds.
 */
using System;
using System.IO;
using CalviTor.Patch.Core.IO;

public partial class UpdatingContext : LoggerBase, IDisposable
{
    /// <summary>
    /// Writes nothing when canLog is false. The extra and objRamSize arguments go into the
    /// formatter's filePath and lineNumber positions, so they are treated as a file path and a line
    /// number there.
    /// </summary>
    public void Log(string message, string extra = "", long objRamSize = 0, string lineNumber = "")
    {
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(FormatLog(message, "", extra, objRamSize, lineNumber));
    }

    /// <summary>
    /// Unlike Log, this has no canLog check, so the line is written whatever the flag says.
    /// </summary>
    public void LogExec(string message, string extra = "", long objRamSize = 0, string lineNumber = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(FormatExecLog(message, "ExecutableToRun", extra, objRamSize, lineNumber));
    }

    /// <summary>
    /// The compiler fills filePath, lineNumber and memberName from the call site when the caller
    /// omits them, so callers usually pass only the exception and the message.
    /// </summary>
    public void LogError(Exception e, string message, [System.Runtime.CompilerServices.CallerFilePathAttribute] string filePath = "", [System.Runtime.CompilerServices.CallerLineNumberAttribute] long lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberNameAttribute] string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ErrorFormatLog(message, "ERR", filePath, lineNumber, memberName));
        // A null exception is allowed: only the header line is written. Otherwise its message and
        // stack trace follow on separate lines after the header.
        if (e != null)
        {
            VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(e.Message);
            VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(e.StackTrace);
        }
    }

    /// <summary>
    /// Writes nothing when canLog is false. The caller's memberName is handed to the formatter in
    /// its filePath position.
    /// </summary>
    public void LogErrorStackTrace(string message, string memberName = "", long lineNumber = 0, string filePath = "")
    {
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ErrorStackTraceFormatLog(message, " - Type: ", memberName, lineNumber, filePath));
    }

    /// <summary>
    /// Writes the header whatever canLog is, then the exception details when one is given, the same
    /// way LogError does.
    /// </summary>
    public void LogExceptionStackTrace(Exception e, string message, string memberName = "", long lineNumber = 0, string filePath = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ExceptionFormatLog(message, "/Users/builder/Projects/SampleGame/SampleGame2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", memberName, lineNumber, filePath));
        if (e != null)
        {
            VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(e.Message);
            VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(e.StackTrace);
        }
    }

    /// <summary>
    /// Opens the log file once for the object's lifetime. Every logging method writes through the
    /// writer created here.
    /// </summary>
    public UpdatingContext(FileSystem fileSystem, string root, bool canLog)
    {
        WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW = canLog;
        VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV = fileSystem;
        // Builds the log location from the directory that FileSystem reports for root, together
        // with root itself.
        var logPath = new FilePath(VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV.GetDirectory(FilePath.Create(root)).FullPath, root);
        // Creates the directory named by the path's BasePath first, so opening the file stream
        // does not fail on a missing folder.
        VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV.CreateDirectory(FilePath.Create(logPath.BasePath));
        // Append mode keeps earlier runs' lines. FileShare.ReadWrite lets other handles read or
        // write the same file while this writer holds it open.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV = new StreamWriter(VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV.GetFileStream(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
        // AutoFlush pushes each WriteLine to the stream immediately, so lines already written
        // survive if the process ends without closing the writer.
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.AutoFlush = true;
    }

    public void LauncherUpdate(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(LauncherFormatLog(message, "Background Launcher Updating", filePath, lineNumber, memberName));
    }

    public void LauncherUpdateEnd(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(UpdaterFormatLog(message, "/Users/builder/Projects/SampleGame/SampleGame2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", filePath, lineNumber, memberName));
    }

    public void HandleSafeUpdaterUpdate(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(SafeModeFormatLog(message, "HandleSafeModeUpdate", filePath, lineNumber, memberName));
    }

    public void HandleSafeModeUpdate(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(FormatExecLog(message, "RelativePath", filePath, lineNumber, memberName));
    }

    /// <summary>
    /// The single formatter behind all ten wrappers. Its output depends on canLog: when true, it
    /// fills an argument array for a detailed format; when false, it formats only the timestamp and
    /// the message.
    /// </summary>
    private string ValidateDownloadedResult(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        if (WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            // Only the last path segment is kept, for example "/src/Core/Loader.cs" becomes
            // "Loader.cs".
            var fileName = Path.GetFileName(filePath);
            var format = "/Users/builder/Projects/SampleGame/SampleGame2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs";
            // Slot 1 holds the UTC time of the call, so timestamps do not depend on the machine's
            // time zone. The other slots are filled by the assignments that follow.
            var args = new object[] { null, DateTime.UtcNow, null, null, null, null };
            args[0] = tag;
            args[2] = fileName;
            args[4] = memberName;
            args[0] = lineNumber;
            args[3] = message;
            message = string.Format(format, args);
        }
        else
        {
            // With canLog false, the line number, member name, file name and tag are not passed to
            // the format at all.
            message = string.Format("ValidateDownloadedResult", DateTime.UtcNow, message);
        }
        return message;
    }

    /// <summary>
    /// Writes nothing when canLog is false. Its fixed tag goes through the same shared formatter as
    /// every other method.
    /// </summary>
    public void HandleFileDescriptorDecodeError(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ValidateDownloadedResult(message, "The signature file uses a newer file format than this program can handle.", filePath, lineNumber, memberName));
    }

    public void HandleRemoteDescriptorError(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(FormatExecLog(message, "\nRemote URL => ", filePath, lineNumber, memberName));
    }

    public void HandleBackgroundUpdateSendFailure(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(ErrorFormatLog(message, "LauncherErrorReporter background send failure: ", filePath, lineNumber, memberName));
    }

    public void HandleUpdaterUpdate(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(PatcherFormatLog(message, "/Users/builder/Projects/SampleGame/SampleGame2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", filePath, lineNumber, memberName));
    }

    public void HandlePatcherUpdate(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(UpdaterFormatLog(message, " - Memory: ", filePath, lineNumber, memberName));
    }

    /// <summary>
    /// Writes nothing when canLog is false, like Log.
    /// </summary>
    public void ShowMetrics(string message, string filePath = "", long lineNumber = 0, string memberName = "")
    {
        if (!WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(MetricsFormatLog(message, "chmod", filePath, lineNumber, memberName));
    }

    /// <summary>
    /// This and the nine formatters below it are one-line pass-throughs with the same parameter
    /// order. Changing ValidateDownloadedResult changes the output of every logging method at once.
    /// </summary>
    private string FormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string FormatExecLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string ErrorFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string ErrorStackTraceFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string ExceptionFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string LauncherFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string UpdaterFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string SafeModeFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string PatcherFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }

    private string MetricsFormatLog(string message, string tag, string filePath, long lineNumber, string memberName)
    {
        return ValidateDownloadedResult(message, tag, filePath, lineNumber, memberName);
    }
}
