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

        /// <summary>
        /// The application directory is the root itself.
        /// </summary>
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
            // The trailing slash lets a file's relative path be appended directly.
            return GetRemoteUrl("launcher/files/");
        }

        public string GetTempPath()
        {
            // The local paths combine RootPath, which throws ArgumentNullException while RootPath
            // is null.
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

        /// <summary>
        /// Defaults to 3; RetryCount and WWWVVVVVWWWVVVWVWVWWVVVVWVVVWWWWVVVVVWVWVWWVWVW both read
        /// this field.
        /// </summary>
        public int PatchDownloadAttempts = 3;

        public string GetGamePath()
        {
            return System.IO.Path.Combine(RootPath, "Game");
        }

        /// <summary>
        /// The file that holds the installed game version.
        /// </summary>
        public string GetInstalledVersionPath()
        {
            return System.IO.Path.Combine(RootPath, "version.txt");
        }

        public string GetPatchesTempFolderPath()
        {
            return System.IO.Path.Combine(GetTempPath(), "Patches");
        }

        public string GetDownloadedPatchArchivePath(Versioning.IVersion from, Versioning.IVersion to)
        {
            return System.IO.Path.Combine(GetPatchesTempFolderPath(), GetPatchName(from, to) + ".zip");
        }

        public string GetUncompressedPatchArchivePath(Versioning.IVersion from, Versioning.IVersion to)
        {
            // Same name as the archive without ".zip", so both lie side by side under
            // Temp/Patches.
            return System.IO.Path.Combine(GetPatchesTempFolderPath(), GetPatchName(from, to));
        }

        public string GetRemotePatchesIndexUrl()
        {
            return GetRemoteUrl("patches/index.json");
        }

        public string GetRemotePatchDefinitionUrl(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetRemoteUrl("patches/" + GetPatchName(from, to) + ".json");
        }

        public string GetRemotePatchArchiveUrl(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetRemoteUrl("patches/" + GetPatchName(from, to) + ".zip");
        }

        public string GetRemoteBuildsIndexUrl()
        {
            return GetRemoteUrl("builds/index.json");
        }

        public string ToDebugString()
        {
            return "RootPath => " + RootPath + "\nRemote URL => " + RemoteUrl + "\nDebug Mode => " + DebugMode + "\n";
        }

        private static string GetPatchName(Versioning.IVersion from, Versioning.IVersion to)
        {
            // If the versions print as 1.0 and 1.1, the name is "1.0_1.1", the archive
            // "1.0_1.1.zip" and the definition "patches/1.0_1.1.json".
            return from + "_" + to;
        }

        private string GetRemoteUrl(string path)
        {
            // Trailing slashes are trimmed, so a RemoteUrl of "base" or "base/" both give
            // "base/patches/index.json". A null RemoteUrl throws here.
            return RemoteUrl.TrimEnd('/') + "/" + path;
        }

        /// <summary>
        /// The odd-named members below are aliases that return the same values as the named getters
        /// they call.
        /// </summary>
        public string VVVVVVVWWVWVVVWWWWVVWVVWWWWWVVWVWWWVVVVWVVWWWVW(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetUncompressedPatchArchivePath(from, to);
        }

        public string VVWWWWVVVWVVWVWWWWVVWVVVWVWVWVWWVVWWWVWWWWWWVVV(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetDownloadedPatchArchivePath(from, to);
        }

        public string WWWWVVWVWWWWWVVWVWVVVVVWWVVWVVWVVVWVVWVVVVVVVVV(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetRemotePatchArchiveUrl(from, to);
        }

        public string VWWVVVWWWVWVVVWVVWVWVVWVVWVVVVVVWVVVWWWWVVVVWVV()
        {
            return GetPatchesTempFolderPath();
        }

        public string WVVWVVWWWVVVWVVVWWVWVWVWWWWWWWVWVWWVWWVVVWVVWWV()
        {
            return GetGamePath();
        }

        public int WWWVVVVVWWWVVVWVWVWWVVVVWVVVWWWWVVVVVWVWVWWVWVW
        {
            get { return PatchDownloadAttempts; }
        }

        /// <summary>
        /// The same number as PatchDownloadAttempts, not a separate setting.
        /// </summary>
        public int RetryCount
        {
            get { return PatchDownloadAttempts; }
        }

        public string GetGameClientDirectory()
        {
            return GetGamePath();
        }

        public string GetDownloadDirectory()
        {
            return GetPatchesTempFolderPath();
        }

        /// <summary>
        /// Despite its name, this is the downloaded patch archive path, the same as
        /// GetDownloadedPatchArchivePath.
        /// </summary>
        public string GetBuildDefinitionPath(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetDownloadedPatchArchivePath(from, to);
        }

        /// <summary>
        /// Despite its name, this is the patch archive URL, the same as GetRemotePatchArchiveUrl.
        /// </summary>
        public string GetBuildDefinitionUrl(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetRemotePatchArchiveUrl(from, to);
        }

        public string GetPatchDirectory(Versioning.IVersion from, Versioning.IVersion to)
        {
            return GetUncompressedPatchArchivePath(from, to);
        }

        /// <summary>
        /// Whether a patch run ends with a check of the game against its local build definition.
        /// </summary>
        public bool ValidateInstallation;

        /// <summary>
        /// The local build definition lies at the root, apart from the patch temp folders.
        /// </summary>
        public string GetLocalBuildDefinitionPath()
        {
            return System.IO.Path.Combine(RootPath, "build.json");
        }
    }
}
