/// <summary>
/// The texts the launcher shows.
/// </summary>
public class LocalizedMessages
{
    /// <summary>
    /// Public fields, not constants, so a caller can swap in other texts at run time. The
    /// properties below read them on each call and follow such a change.
    /// </summary>
    public string UpdateRestartNeeded = "The launcher has been updated and restarts now.";

    public string UpdateProcessCompleted = "Update completed.";

    public string UpdateProcessFailed = "Update failed.";

    public string NotAvailableNetwork = "The network is not available.";

    public string NotAvailableServers = "The update servers are not available.";

    public string NotEnoughPrivileges = "The launcher cannot write into its folder.";

    /// <summary>
    /// Texts with {0} take one argument, and texts with {0} and {1} take two, in that order.
    /// </summary>
    public string UpdateDownloadingFile = "Downloading {0}";

    /// <summary>
    /// These are format strings. A replacement may leave out a placeholder, but must not add a
    /// higher index, which string.Format rejects.
    /// </summary>
    public string UpdateDownloadingArchive = "Downloading patch {0} to {1}...";

    public string UpdateDecompressingArchive = "Decompressing patch {0} to {1}...";

    public string UpdateArchiveDecompressed = "Decompressed patch {0} to {1}.";

    public string UpdateProcessingFiles = "Updating files from {0} to {1}...";

    public string ProcessingAdded = "Adding file: {0}";

    public string AddedFile = "Added file: {0}";

    public string ProcessingDeleted = "Deleting file: {0}";

    public string DeletedFile = "Deleted file: {0}";

    public string ProcessingUpdated = "Updating file: {0}";

    public string UpdatedFile = "Updated file: {0}";

    public string ProcessingChangedAttributes = "Changing attributes of file: {0}";

    public string ChangedAttributesFile = "Changed attributes of file: {0}";

    /// <summary>
    /// Read-only views of the fields above. Each returns whatever the field holds at the time of
    /// the call.
    /// </summary>
    public string VWVVWVWWVVVVVWWVVWVWWWWWWWWVWWWVVVVVVWVVWVWVWVW
    {
        get { return UpdateDownloadingArchive; }
    }

    public string WVVVWWVVWVWWWWWVVWWWWWVVVVWWVVWVVWWVVVVVWWVWWWW
    {
        get { return UpdateDecompressingArchive; }
    }

    public string WWVVWVVWVWVVVVWVVVVVVWVVWVWVWVWWVWVWWVWVWVWVWVV
    {
        get { return UpdateArchiveDecompressed; }
    }

    public string WWWWWVWWVVWWVWVVWVVWWVVVVVVWWVWWWVWWWWVWVWWVWVW
    {
        get { return UpdateProcessingFiles; }
    }

    public string WVWWVVVWWWVWWWVWWWVWWVVWVVWWVVWVWVWWVVVVWWWVWWV
    {
        get { return ProcessingAdded; }
    }

    public string VVWWWWWWWWVVWVWVVWWWVVWWVVWWVWWWWWWVVVWVVVVVVVW
    {
        get { return AddedFile; }
    }

    public string VVWWWWWWWWVWWVWWWVWVVWWWWWWVWVVWWVVVVVVWWVWVWWW
    {
        get { return ProcessingDeleted; }
    }

    public string VVWWWWWVVWWVVVWVWWVVVWWVWVVVWVVWWWVVWWWVWWWWVVW
    {
        get { return DeletedFile; }
    }

    public string VVWWWVWVWVVWVWWVWWVVVVVWWVWVVWWVVWWWVVVWWWVWVWV
    {
        get { return ProcessingUpdated; }
    }

    public string WVVVWVVVWWVWVWWVVWVVVVWWWWVVWWWWWVWWVWWWWVVWWWV
    {
        get { return UpdatedFile; }
    }

    public string WVVWWVVWWWWVWVVWVVVWVWWVVVWVWVWWVVWWVWWWVWWWWWV
    {
        get { return ProcessingChangedAttributes; }
    }

    public string WWVWWVWVVVVVWWVVVVVVVWVWVWVWWWWWWVWWVVVWWWWWVVW
    {
        get { return ChangedAttributesFile; }
    }
}
