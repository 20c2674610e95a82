/// <summary>
/// The texts the launcher shows.
/// </summary>
public class LocalizedMessages
{
    public string UpdateRestartNeeded = "The launcher has been updated and restarts now.";

    public string UpdateProcessCompleted = "Update completed.";

    public string UpdateProcessFailed = "Update failed.";

    public string NotAvailableNetwork = "The network is not available.";

    public string NotAvailableServers = "The update servers are not available.";

    public string NotEnoughPrivileges = "The launcher cannot write into its folder.";

    public string UpdateDownloadingFile = "Downloading {0}";
}
