namespace CalviTor.Patch.Core.IO
{
    /// <summary>
    /// A reader of a delta file.
    /// </summary>
    internal interface IBundleReader
    {
    }
}
