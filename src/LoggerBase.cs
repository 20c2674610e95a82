using System;
using System.IO;

/// <summary>
/// Base of the log-file writers: the open log file and whether debug lines are written.
/// </summary>
public abstract class LoggerBase : IDisposable
{
    protected bool WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW;

    protected StreamWriter VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV;

    /// <summary>
    /// A debug line: written only in debug mode.
    /// </summary>
    public virtual void WVWVVWWWWWWWVVVVVVVVVVVWWVVVVVWVWWVWVWWVVWWVVWV(string message, string file, long line, string member)
    {
        if (WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW)
        {
            VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV.WriteLine(message);
        }
    }

    public void Dispose()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }
}
