/// <summary>
/// The name a delta header carries: the hash algorithm its metadata was made with.
/// </summary>
public class BundleInfo
{
    public string Id;

    public string VWWWWWVVVWWWVWVWVVWVWVWVWVWWVWWVVVVVWVVWVWVWWWV
    {
        get { return Id; }
        set { Id = value; }
    }
}
