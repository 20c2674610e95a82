using System;
using System.IO;

/// <summary>
/// Base of the log-file writers: the open log file and whether debug lines are written.
/// </summary>
public abstract class LoggerBase : IDisposable
{
    protected bool WVVVVWWVVVVWWVWWWVVWWVVWVWWWWWWWWVVWWVVVWWVVVWW;

    protected StreamWriter VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV;

    public void Dispose()
    {
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Flush();
        VVVWWVVVVWWVVVWVVVWVWWWVVVVVVVVWVVVWWWWVVVVWVWV?.Dispose();
    }
}
