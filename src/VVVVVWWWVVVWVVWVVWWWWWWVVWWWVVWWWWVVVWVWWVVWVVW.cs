/*
 * Writes log lines to the object held in VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV, reached
 * through the base class. Each public Log method hands its message, a tag and the caller file,
 * line and member to a private format helper. The helper uses the flag
 * WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW to choose between a detailed form with caller
 * data and a short time-plus-message form. The exception variants add the exception's message and
 * stack trace as two more lines, and CloseStream, Close and Shutdown each flush and then dispose
 * the output object.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Writes log entries from logging statements in other classes to an output stream.
/// </summary>
public partial class VVVVVWWWVVVWVVWVVWWWWWWVVWWWVVWWWWVVVWVWWVVWVVW : VWVVVVWVVVVVWWVVVWVVVVWVWVWWVVVWVWWWWWVWVVVVVWV, IDisposable
{
    /// <summary>
    /// Logs a message tagged with the available builds.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogAvailableBuilds(string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        // Goes through VWWVWWVVWWWWVVWVVWWWVVVVVWVWVVWVVVVWWWVWVWWVWVW to FormatUpdaterEntry;
        // these caller parameters carry no caller attributes, so they stay empty and zero unless
        // passed.
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(VWWVWWVVWWWWVVWVVWWWVVVVVWVWVVWVVVVWWWVWVWWVWVW(message, "AvailableBuilds", callerFile, callerLine, callerMember));
    }

    /// <summary>
    /// Logs an exception that was encountered by the updater.
    /// </summary>
    /// <param name="exception">Exception instance to be logged.</param>
    public void LogUpdaterException(Exception exception, string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(message, "macOS Updater: Failed to decompress .app bundle zip '", callerFile, callerLine, callerMember));
        // A null exception is allowed, in which case only the formatted entry line is written.
        if (exception != null)
        {
            // StackTrace is null for an exception that was created but never thrown.
            this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(exception.Message);
            this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(exception.StackTrace);
        }
    }

    /// <summary>
    /// When WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW is set, the args fill placeholders 0 to
    /// 5 as time, tag, file name, member, line and message; otherwise only time and message are
    /// passed, as 0 and 1.
    /// </summary>
    private string FormatUpdaterEntry(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        if (this.WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            // Path.GetFileName keeps only the last part, so src/Net/Client.cs becomes Client.cs,
            // and an empty callerFile stays empty.
            string fileName = Path.GetFileName(callerFile);
            string format = "macOS Updater: UpdaterDefinition does not contain a valid .zip entry.";
            // DateTime.UtcNow is read once per entry, so logged times are UTC rather than local.
            object[] args = new object[] { DateTime.UtcNow, tag, fileName, callerMember, callerLine, message };
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("debug_report_pregame.txt", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// Reached through WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV, the helper behind
    /// LogUpdaterException, LogUnsupportedDelta, LogWarning, LogDebug and LogUpdaterDefinition.
    /// </summary>
    private string FormatExecutableEntry(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        if (this.WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            string fileName = Path.GetFileName(callerFile);
            string format = "ExecutableToRun";
            object[] args = new object[] { DateTime.UtcNow, tag, fileName, callerMember, callerLine, message };
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("LastWriting", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// Logs an exception that was encountered by the launcher.
    /// </summary>
    /// <param name="exception">Exception instance to be logged.</param>
    public void LogLauncherException(Exception exception, string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        // This is the one log method that calls its format helper directly instead of through a
        // forwarding method.
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(FormatLauncherEntry(message, "{0}:{1}", callerFile, callerLine, callerMember));
        if (exception != null)
        {
            this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(exception.Message);
            this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(exception.StackTrace);
        }
    }

    /// <summary>
    /// Logs a message about a delta file in an unsupported format.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogUnsupportedDelta(string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(message, "The delta file uses a newer file format than this program can handle.", callerFile, callerLine, callerMember));
    }

    /// <summary>
    /// Logs a warning.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogWarning(string message, [CallerFilePath] string callerFile = "", [CallerLineNumber] long callerLine = 0, [CallerMemberName] string callerMember = "")
    {
        // The caller attributes make the compiler fill in the calling file path, line and member
        // name when the caller leaves them out.
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(message, "WRN", callerFile, callerLine, callerMember));
    }

    /// <summary>
    /// Logs a message tagged with the local version.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogLocalVersion(string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(VWVVVVVWVVVVWVWVVWVWVVVWWWVWWWVVWWVVVWWVVVWVVWV(message, "GetLocalVersion", callerFile, callerLine, callerMember));
    }

    /// <summary>
    /// Flush runs before Dispose so buffered text is written out, and the null-conditional calls do
    /// nothing when the output object is null; Close and Shutdown repeat these same two steps.
    /// </summary>
    public void CloseStream()
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    public void Close()
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    /// <summary>
    /// Logs a general debug message.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogDebug(string message, [CallerFilePath] string callerFile = "", [CallerLineNumber] long callerLine = 0, [CallerMemberName] string callerMember = "")
    {
        // With the flag cleared, debug messages are dropped, while LogWarning has no such check
        // and writes every time.
        if (!this.WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            return;
        }

        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(message, "DBG", callerFile, callerLine, callerMember));
    }

    public void Shutdown()
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }

    private string FormatLauncherEntry(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        if (this.WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            string fileName = Path.GetFileName(callerFile);
            string format = "launcher_restart.bat";
            object[] args = new object[] { tag, DateTime.UtcNow, fileName, callerLine, callerMember, message };
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("Launcher application decompressed successfully.", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// Logs a message tagged with the updater definition.
    /// </summary>
    /// <param name="message">Message content to be logged.</param>
    public void LogUpdaterDefinition(string message, string callerFile = "", long callerLine = 0, string callerMember = "")
    {
        this.VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(message, "GetUpdaterDefinition", callerFile, callerLine, callerMember));
    }

    /// <summary>
    /// Reached through VWVVVVVWVVVVWVWVVWVWVVVWWWVWWWVVWWVVVWWVVVWVVWV, which LogLocalVersion uses.
    /// </summary>
    private string FormatRestartEntry(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        if (this.WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            string fileName = Path.GetFileName(callerFile);
            string format = "Launcher application decompressed successfully.";
            object[] args = new object[] { DateTime.UtcNow, tag, fileName, callerMember, callerLine, message };
            message = string.Format(format, args);
        }
        else
        {
            message = string.Format("UpdateRestartNeeded", DateTime.UtcNow, message);
        }

        return message;
    }

    /// <summary>
    /// Forwards its arguments unchanged to FormatUpdaterEntry, which LogAvailableBuilds reaches
    /// this way.
    /// </summary>
    private string VWWVWWVVWWWWVVWVVWWWVVVVVWVWVVWVVVVWWWVWVWWVWVW(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        return FormatUpdaterEntry(message, tag, callerFile, callerLine, callerMember);
    }

    /// <summary>
    /// Forwards its arguments unchanged to FormatExecutableEntry, the path most log methods share.
    /// </summary>
    private string WWVVWWWWVWVWWVWWWVWWWVWVVWWWVVWWVWVVVVWVVWWVVWV(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        return FormatExecutableEntry(message, tag, callerFile, callerLine, callerMember);
    }

    private string VWVVVVVWVVVVWVWVVWVWVVVWWWVWWWVVWWVVVWWVVVWVVWV(string message, string tag, string callerFile, long callerLine, string callerMember)
    {
        return FormatRestartEntry(message, tag, callerFile, callerLine, callerMember);
    }
}
