/// <summary>
/// A progress reporter that shows nothing.
/// </summary>
public class NullProgressReporter : IProgressReporter
{
    public void Report(string label, long position, long length)
    {
    }
}
