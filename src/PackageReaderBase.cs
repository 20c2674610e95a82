using System.IO;

/// <summary>
/// Base of the delta readers: the reader over the delta file, who is told the progress, and the
/// header once read (its name, its metadata bytes).
/// </summary>
public abstract class PackageReaderBase
{
    protected BinaryReader WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV;

    protected IProgressReporter WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW;

    protected BundleInfo WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;

    protected byte[] VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;

    protected bool VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW;

    protected PackageReaderBase()
    {
    }

    protected PackageReaderBase(Stream stream, IProgressReporter progressReporter)
    {
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV = new BinaryReader(stream);
        WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW = progressReporter ?? new NullProgressReporter();
    }
}
