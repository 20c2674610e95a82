using System.Runtime.CompilerServices;

/// <summary>
/// The launcher log: one line per call, with the caller's file, line and member.
/// </summary>
public interface ILogger
{
    /// <summary>
    /// Written only in debug mode.
    /// </summary>
    void Debug(string message, [CallerFilePath] string file = "", [CallerLineNumber] long line = 0, [CallerMemberName] string member = "");
}
