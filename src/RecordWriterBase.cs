using System.IO;

/// <summary>
/// Base of the delta writers: the writer over the delta file.
/// </summary>
public abstract class RecordWriterBase
{
    protected BinaryWriter VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV;

    protected RecordWriterBase()
    {
    }

    protected RecordWriterBase(Stream output)
    {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV = new BinaryWriter(output);
    }
}
