namespace Launcher.Core.Configuration
{
    /// <summary>
    /// Where the launcher finds its update server and its files. Remote files lie under RemoteUrl,
    /// local files under RootPath; the README lists them.
    /// </summary>
    public class LauncherSettings
    {
        public string RemoteUrl;

        public string RootPath;

        public bool DebugMode;

        public bool PatcherUpdaterSafeMode;

        public string GetApplicationDirectoryPath()
        {
            return RootPath;
        }

        public string GetRemoteUpdaterDefinitionUrl()
        {
            return GetRemoteUrl("launcher/updater.json");
        }

        public string GetRemoteUpdaterSafeModeDefinitionUrl()
        {
            return GetRemoteUrl("launcher/safemode.json");
        }

        /// <summary>
        /// The folder the launcher files are served from; a file's relative path follows it.
        /// </summary>
        public string GetRemoteLauncherFilesUrl()
        {
            return GetRemoteUrl("launcher/files/");
        }

        public string GetTempPath()
        {
            return System.IO.Path.Combine(RootPath, "Temp");
        }

        public string GetLauncherTempFolderPath()
        {
            return System.IO.Path.Combine(GetTempPath(), "Launcher");
        }

        public string GetSettingsOverridePath()
        {
            return System.IO.Path.Combine(RootPath, "settings.json");
        }

        public string GetLogFilePath()
        {
            return System.IO.Path.Combine(RootPath, "Logs", "launcher.log");
        }

        public string GetUpdaterLogFilePath()
        {
            return System.IO.Path.Combine(RootPath, "Logs", "updater.log");
        }

        public string ToDebugString()
        {
            return "RootPath => " + RootPath + "\nRemote URL => " + RemoteUrl + "\nDebug Mode => " + DebugMode + "\n";
        }

        private string GetRemoteUrl(string path)
        {
            return RemoteUrl.TrimEnd('/') + "/" + path;
        }
    }
}
