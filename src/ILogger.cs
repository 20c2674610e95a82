using System;
using System.Runtime.CompilerServices;

/// <summary>
/// The launcher log: one line per call, with the caller's file, line and member.
/// </summary>
public interface ILogger
{
    void Info(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");

    void Warning(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");

    /// <summary>
    /// Written only in debug mode.
    /// </summary>
    void Debug(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");

    void LogDebug(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");

    /// <summary>
    /// The line, then the exception's message and stack trace when there is one.
    /// </summary>
    void Error(Exception exception, string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");

    void LogException(Exception exception, string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");
}
