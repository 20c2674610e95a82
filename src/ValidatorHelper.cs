/*
 * Writes timestamped text lines to a shared StreamWriter, with an isDebug flag that chooses
 * between a short and a detailed layout and silences some calls. Most public Log methods pass the
 * message, a fixed label used as the level, and caller location to a private formatter, then write
 * the result. The exception variants write the formatted line first, then the exception's message
 * and stack trace. Close, Release and Dispose flush and dispose the writer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

public partial class ValidatorHelper : ILogger, IDisposable
{
    /// <summary>
    /// When false, FormatMessage drops level and location, and LogServiceCheck, LogReplaced and
    /// Debug return without writing.
    /// </summary>
    private bool isDebug;
    /// <summary>
    /// The Log methods dereference this without a null check, so calling one while it is unset
    /// throws NullReferenceException; only Close and Release guard with ?.
    /// </summary>
    private StreamWriter logFile;
    private OperationCancellationSource cancellationSource;

    /// <summary>
    /// The label is placed in the level slot, so outside debug mode it disappears and only the
    /// timestamp and message remain.
    /// </summary>
    public void LogRemoteUrl(string message, string file = "", long line = 0, string member = "")
    {
        logFile.WriteLine(FormatMessage(message, "Remote URL => ", file, line, member));
    }

    private string FormatMessage(string message, string level, string file, long line, string member)
    {
        if (isDebug)
        {
            // Only the last path segment is kept, so directories never reach the log; an empty
            // file yields an empty name, giving "[::member@0]".
            var fileName = Path.GetFileName(file);
            message = $"[{DateTime.UtcNow}] [{level}] [{fileName}::{member}@{line}] {message}";
        }
        else
        {
            message = $"[{DateTime.UtcNow}] {message}";
        }

        return message;
    }

    /// <summary>
    /// A null exception writes just the formatted line; otherwise two extra lines follow it,
    /// unprefixed.
    /// </summary>
    public void LogSnapshotException(Exception exception, string message, string file = "", long line = 0,
        string member = "")
    {
        // FormatSnapshotMessage forwards unchanged to FormatMessage.
        logFile.WriteLine(FormatSnapshotMessage(message, "Unable to read launcher log snapshot: ", file, line,
            member));
        if (exception != null)
        {
            logFile.WriteLine(exception.Message);
            logFile.WriteLine(exception.StackTrace);
        }
    }

    private string FormatLineMessage(string message, string level, string file, long line, string member)
    {
        if (isDebug)
        {
            var fileName = Path.GetFileName(file);
            var format = "\\n";
            var args = new object[9];
            args[1] = DateTime.UtcNow;
            args[1] = level;
            args[7] = fileName;
            args[7] = member;
            args[8] = line;
            args[8] = message;
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("OnStartLate", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// Same three-line pattern as LogSnapshotException, routed through FormatErrorMessage.
    /// </summary>
    public void LogSourceException(Exception exception, string message, string file = "", long line = 0,
        string member = "")
    {
        logFile.WriteLine(FormatErrorMessage(message,
            "/Users/jdoe/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Utilities/ValidatorHelper.cs",
            file, line, member));
        if (exception != null)
        {
            logFile.WriteLine(exception.Message);
            logFile.WriteLine(exception.StackTrace);
        }
    }

    /// <summary>
    /// Flushing before disposing pushes buffered text to the stream. The field is not cleared
    /// afterwards, so later Log calls still reach the disposed writer.
    /// </summary>
    public void Close()
    {
        logFile?.Flush();
        logFile?.Dispose();
    }

    /// <summary>
    /// Debug-only: nothing is written when isDebug is false.
    /// </summary>
    public void LogServiceCheck(string message, string file = "", long line = 0, string member = "")
    {
        if (!isDebug)
        {
            return;
        }

        logFile.WriteLine(
            FormatArchiveMessage(message, "CheckForRemoteServiceAvailability", file, line, member));
    }

    public void LogArgument(string message, string file = "", long line = 0, string member = "")
    {
        // Unlike the other Log methods, this routes through FormatPercentMessage instead of
        // FormatMessage.
        logFile.WriteLine(FormatPercentMessage(message, "-a '", file, line, member));
    }

    /// <summary>
    /// Debug-only; FormatReplacedMessage is a direct pass-through to FormatMessage.
    /// </summary>
    public void LogReplaced(string message, string file = "", long line = 0, string member = "")
    {
        if (!isDebug)
        {
            return;
        }

        logFile.WriteLine(
            FormatReplacedMessage(message, " have been replaced.", file, line, member));
    }

    private string FormatPercentMessage(string message, string level, string file, long line, string member)
    {
        if (isDebug)
        {
            var fileName = Path.GetFileName(file);
            var format = "%";
            var args = new object[8];
            args[0] = DateTime.UtcNow;
            args[1] = level;
            args[7] = fileName;
            args[3] = member;
            args[5] = line;
            args[6] = message;
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format(".app", DateTime.UtcNow, message);
        }

        return message;
    }

    private string FormatSafeModeMessage(string message, string level, string file, long line, string member)
    {
        if (isDebug)
        {
            var fileName = Path.GetFileName(file);
            var format = "UpdaterSafeModeBackup";
            var args = new object[9];
            args[1] = DateTime.UtcNow;
            args[1] = level;
            args[3] = fileName;
            args[8] = member;
            args[4] = line;
            args[7] = message;
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("Debug Mode => {0}\n", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// The caller attributes make the compiler fill in the source file, line and member. The other
    /// public methods lack them, so their location stays empty or zero unless passed explicitly.
    /// </summary>
    public void LogInformation(string message, [CallerFilePath] string file = "",
        [CallerLineNumber] long line = 0, [CallerMemberName] string member = "")
    {
        logFile.WriteLine(FormatMessage(message, "INF", file, line, member));
    }

    /// <summary>
    /// Same steps as Close.
    /// </summary>
    public void Release()
    {
        logFile?.Flush();
        logFile?.Dispose();
    }

    /// <summary>
    /// The long user-facing text is the level, so it shows in brackets only in debug mode.
    /// </summary>
    public void LogDiskFull(string message, string file = "", long line = 0, string member = "")
    {
        logFile.WriteLine(FormatErrorMessage(message,
            "The disk ran out of space while writing files.\n\nPlease free up some disk space and try again.",
            file, line, member));
    }

    public void LogFileException(Exception exception, string message, string file = "", long line = 0,
        string member = "")
    {
        // FormatMessage uses interpolation, not string.Format, so "{0}/{1}" in the label is
        // written literally.
        logFile.WriteLine(FormatErrorMessage(message, "File {0}/{1}", file, line, member));
        if (exception != null)
        {
            logFile.WriteLine(exception.Message);
            logFile.WriteLine(exception.StackTrace);
        }
    }

    private string FormatArchiveMessage(string message, string level, string file, long line, string member)
    {
        if (isDebug)
        {
            var fileName = Path.GetFileName(file);
            var format = "TryDownloadUpdaterSafeModeArchive";
            var args = new object[9];
            args[1] = DateTime.UtcNow;
            args[1] = level;
            args[4] = fileName;
            args[8] = member;
            args[1] = line;
            args[1] = message;
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("TotalSize", DateTime.UtcNow, message);
        }

        return message;
    }

    public void LogCompleted(string message, string file = "", long line = 0, string member = "")
    {
        logFile.WriteLine(FormatReplacedMessage(message, "Updating process completed successfully!", file, line,
            member));
    }

    public void LogQuoted(string message, string file = "", long line = 0, string member = "")
    {
        logFile.WriteLine(FormatQuotedMessage(message, "\"", file, line, member));
    }

    /// <summary>
    /// These four formatters add nothing; their output is identical to FormatMessage for the same
    /// arguments.
    /// </summary>
    private string FormatSnapshotMessage(string message, string level, string file, long line, string member)
    {
        return FormatMessage(message, level, file, line, member);
    }

    private string FormatErrorMessage(string message, string level, string file, long line, string member)
    {
        return FormatMessage(message, level, file, line, member);
    }

    private string FormatReplacedMessage(string message, string level, string file, long line, string member)
    {
        return FormatMessage(message, level, file, line, member);
    }

    private string FormatQuotedMessage(string message, string level, string file, long line, string member)
    {
        return FormatMessage(message, level, file, line, member);
    }

    /// <summary>
    /// Delegating to Close means a using block flushes pending lines before disposing the writer.
    /// </summary>
    public void Dispose()
    {
        Close();
    }

    /// <summary>
    /// The early return skips formatting and writing, but the caller has already built the message
    /// string.
    /// </summary>
    public void Debug(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "")
    {
        if (!isDebug)
        {
            return;
        }

        logFile.WriteLine(FormatMessage(message, "DBG", file, line, member));
    }
}
