/// <summary>
/// Told how far a delta has been read: a label, the position and the length of the file.
/// </summary>
public interface IProgressReporter
{
    void Report(string label, long position, long length);

    void Trace(string label, long position, long length);

    void Log(string label, long position, long length);

    void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(string label, long position, long length);
}
