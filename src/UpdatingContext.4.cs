/// <summary>
/// The context every step of an update shares: settings, log, file system and downloader.
/// </summary>
public partial class UpdatingContext
{
    private FileSystem VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV;
}
