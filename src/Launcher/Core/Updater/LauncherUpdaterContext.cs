using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Launcher.Core.Updater
{
    /// <summary>
    /// The launcher's self-update: every file of the remote updater definition that is missing
    /// under the root or has another hash is downloaded and replaces the old one. Replaced files,
    /// and the remote safe-mode definition when there is one, make the context dirty.
    /// </summary>
    public class LauncherUpdaterContext : IUpdater
    {
        private readonly UpdatingContext context;

        public LauncherUpdaterContext(UpdatingContext context)
        {
            this.context = context;
        }

        public bool IsUpdateAvailable()
        {
            // Downloads the definition and hashes files on every call, and Update calls it again,
            // so both steps fetch the definition.
            return GetOutdatedEntries().Count > 0;
        }

        public void Update()
        {
            List<UpdatingEntry> entries = GetOutdatedEntries();
            long totalBytes = 0;
            foreach (UpdatingEntry entry in entries)
            {
                // The total counts only outdated files, so progress measures just what is
                // downloaded.
                totalBytes += entry.Size;
            }

            context.SetTotalBytes(totalBytes);
            string status = "";
            // Both callbacks share status, so progress is reported under the file the start
            // callback last named.
            context.RunUpdate(entries, (entry, attempt) => status = string.Format(context.LocalizedMessages.UpdateDownloadingFile, entry.File.RelativePath), bytes => context.ReportProgress(status, bytes), null, 0);

            foreach (UpdatingEntry entry in entries)
            {
                FilePath target = context.FileSystem.CombinePaths(context.Settings.RootPath, entry.File.RelativePath);
                context.FileSystem.CreateDirectory(context.FileSystem.GetDirectory(target));
                // The old file is removed first, so the move always meets an empty target.
                if (context.FileSystem.FileExists(target))
                {
                    context.FileSystem.DeleteFile(target);
                }

                // The download lies in the launcher temp folder under the same relative path as
                // its target.
                context.FileSystem.Move(context.FileSystem.CombinePaths(entry.DestinationFolder, entry.File.RelativePath), target);
                context.AddReplacedFile(entry.File.RelativePath);
                context.Logger.Info("Replaced launcher file " + entry.File.RelativePath);
            }

            // A WebException means there is no safe-mode definition; a text that cannot be parsed
            // still throws.
            UpdaterSafeModeDefinition safeMode = GetSafeModeDefinition();
            // Safe mode is recorded only when at least one file was replaced.
            if (entries.Count > 0 && safeMode != null)
            {
                context.AddDirtyData(safeMode);
            }
        }

        private List<UpdatingEntry> GetOutdatedEntries()
        {
            UpdaterDefinition definition = new global::Updater(context).DownloadAndDeserialize<UpdaterDefinition>(new DownloadEntry { RemoteUrl = context.Settings.GetRemoteUpdaterDefinitionUrl() }, new JsonSerializer());
            List<UpdatingEntry> entries = new List<UpdatingEntry>();
            foreach (UpdaterDefinitionEntry file in definition.Entries)
            {
                string local = Path.Combine(context.Settings.RootPath, file.RelativePath);
                // The hashes are compared as exact, case-sensitive strings, so any difference
                // counts as outdated.
                if (!File.Exists(local) || Hashing.GetFileHash(local, context.FileSystem) != file.Hash)
                {
                    entries.Add(new UpdatingEntry { RemoteUrl = context.Settings.GetRemoteLauncherFilesUrl(), DestinationFolder = context.Settings.GetLauncherTempFolderPath(), File = file });
                }
            }

            return entries;
        }

        private UpdaterSafeModeDefinition GetSafeModeDefinition()
        {
            try
            {
                string text = new global::Updater(context).DownloadString(new DownloadEntry { RemoteUrl = context.Settings.GetRemoteUpdaterSafeModeDefinitionUrl() });
                UpdaterSafeModeDefinition definition = new UpdaterSafeModeDefinition();
                definition.FromJsonObject(JsonNode.Parse(text));
                return definition;
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
