/// <summary>
/// A progress reporter that shows nothing.
/// </summary>
public class NullProgressReporter : IProgressReporter
{
    public void Report(string label, long position, long length)
    {
    }

    /// <summary>
    /// Trace, Log and the last method all route to the empty Report, so every call is dropped.
    /// </summary>
    public void Trace(string label, long position, long length)
    {
        Report(label, position, length);
    }

    public void Log(string label, long position, long length)
    {
        Report(label, position, length);
    }

    public void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(string label, long position, long length)
    {
        Report(label, position, length);
    }
}
