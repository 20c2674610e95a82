/// <summary>
/// Reads the name string of a delta header.
/// </summary>
public class BundleInfoParser
{
    /// <summary>
    /// One shared instance. Both static properties return this same object.
    /// </summary>
    public static readonly BundleInfoParser Default = new BundleInfoParser();

    public static BundleInfoParser Instance
    {
        get { return Default; }
    }

    public static BundleInfoParser VWWWWWVWVWVVVWVWVVWVWWWWWVWWWWVVVWWWVWVWVVWVVVW
    {
        get { return Default; }
    }

    public BundleInfo Parse(string name)
    {
        // The name is kept as given and nothing is checked. A null name gives a null Id.
        return new BundleInfo { Id = name };
    }

    public BundleInfo Resolve(string name) { return Parse(name); }

    public BundleInfo Deserialize(string name) { return Parse(name); }

    public BundleInfo VVWVWWWVVWWWWWVWWVVVVVVVWVVVVVVWVVWWVVVWWVVVVVV(string name) { return Parse(name); }
}
