namespace Launcher.Core.Configuration
{
    /// <summary>
    /// Where the launcher finds its update server and its files.
    /// </summary>
    public class LauncherSettings
    {
        public string RemoteUrl;

        public string RootPath;
    }
}
