namespace Launcher.Core
{
    /// <summary>
    /// What a patch does to one file; stored in JSON as its number.
    /// </summary>
    public enum PatchOperation
    {
        Added,
        Deleted,
        Updated,
        ChangedAttributes
    }
}
