/// <summary>
/// A range record of a delta: two values, such as the offset and length of bytes copied from the
/// old file. A header-style record also carries its kind byte.
/// </summary>
public class FieldEntry
{
    public byte Kind;

    public long Key;

    public long Value;

    public long Id { get { return Key; } set { Key = value; } }

    public long Index { get { return Key; } set { Key = value; } }

    public long Size { get { return Value; } set { Value = value; } }

    public long VWWWVVWVVVWVWVVVWWVWWWVWWVWVWVWWVWVVVVWWVVVWVWV { get { return Key; } set { Key = value; } }

    public long WWWWWVWVVVWWWVVWVVWWWWVVVWWVWWVVWWWWVVWWWVVVWVW { get { return Value; } set { Value = value; } }
}
