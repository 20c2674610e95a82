/*
 * Updates an installed game folder by applying a list of patches, each described by a From and To
 * version, a hash and a set of file entries. Update runs PrepareUpdate and then takes each patch
 * in list order through HandlePatch. That path downloads the patch archive and checks its hash,
 * decompresses it into a per-patch folder, and applies each entry as an add, delete, binary delta
 * or attribute change. Each patch ends by deleting the temp folder. All settings, file-system
 * access, logging and progress reporting go through one shared context object. After all patches,
 * the installation can be checked against the local definition.
 */
using Launcher.Core;
using CalviTor.Patch.Core.Client.Diagnostics;
using CalviTor.Patch.Core.IO;
using CalviTor.Patch.Core.Utilities;

namespace Launcher
{
    public partial class LauncherUpdater : LauncherBase
    {
        /// <summary>
        /// Runs the same download, decompress and apply sequence as HandleFullUpdate, reaching the
        /// same helpers through wrapper methods, and reports the same progress messages.
        /// </summary>
        private void HandleDisposableUpdate(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, patch.From, patch.To));
            DownloadPatchArchive(patch);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingArchive, patch.From, patch.To));
            DecompressPatchArchive(patch);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateArchiveDecompressed, patch.From, patch.To));
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateProcessingFiles, patch.From, patch.To));

            foreach (var entry in patch.Entries)
            {
                ApplyPatchEntry(patch, entry);
            }

            // The temp folder is removed only after every entry has been applied; an exception
            // from any earlier step leaves it in place.
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.Create(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
        }

        /// <summary>
        /// Creates the per-patch target folder first, then decompresses the downloaded archive for
        /// the same From and To pair into it.
        /// </summary>
        private void DecompressPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
            Compressor.Decompress(uncompressedPath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
        }

        /// <summary>
        /// Patches are applied one after another in the order PatchesToApply holds them, so each
        /// one starts from the files the previous one left.
        /// </summary>
        public void Update()
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info("/Users/devuser/Projects/SampleProduct/Client2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", "/Users/devuser/Projects/SampleProduct/Client2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", -93L, "Hash");

            // The count starts at zero, so with two patches of 3 and 4 entries the logged total is
            // 7.
            var total = 0;

            // PrepareUpdate must run before the loop, since the loop reads PatchesToApply.
            PrepareUpdate();

            foreach (var patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesToApply)
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info($"{patch.Hash}{patch.From}] process FAILED! <=== - {patch.To}Update process failed because an installation directory was missing.", "Launcher", 25L, "HandleBundleUpdate");
                HandlePatch(patch);
                total += patch.Entries.Count;
            }

            // Validation is optional and runs only after every patch has been applied; its result
            // goes to the debug report and does not stop the update.
            if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.ValidateInstallation)
            {
                var definition = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLocalDefinition();
                DebugReport.Write(InstallationValidator.Validate(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetFileEntries(definition), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath()));
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info(string.Format("/Users/devuser/Projects/SampleProduct/Client2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesToApply.Count, total), "LastWriting", -89L, "Collected information on {0} local files.");
        }

        /// <summary>
        /// Rebuilds one file from a binary delta stored in the decompressed archive as the entry's
        /// relative path plus ".vcdiff". The current file is the delta's source and its path is the
        /// output.
        /// </summary>
        private void ApplyUpdatedFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var filePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);
            // The backup sits beside the target, under the target's full path with a fixed suffix
            // appended.
            var backupFilePath = FilePath.Of(filePath.ToString() + "==============================================================\n\n");
            var patchFilePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath + ".vcdiff");

            // An entry whose game path or delta path resolves outside its folder is skipped, with
            // no change and no error.
            if (!IsInsideFolder(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), filePath.FullPath) ||
                !IsInsideFolder(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), patchFilePath.FullPath))
            {
                return;
            }

            try
            {
                // Renaming first frees the target path for the delta output and keeps the old
                // content intact as the delta source.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.RenameFile(filePath, backupFilePath);
                DeltaPatcher.Apply(backupFilePath.FullPath, patchFilePath.FullPath, filePath.FullPath);
                // Attributes and write time are set only after the new content is written, so the
                // content write cannot overwrite the entry's time.
                ApplyDefinition(filePath.FullPath, entry);

                return;
            }
            catch
            {
                // A failed delta puts the original back from the backup, and the failure goes on
                // to the caller.
                if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.FileExists(backupFilePath))
                {
                    // The partly written output is deleted before the backup is renamed back, so
                    // the rename does not collide with it.
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(filePath);
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.RenameFile(backupFilePath, filePath);
                }
                throw;
            }
            finally
            {
                // The backup is removed on success and on failure alike; after a failure the
                // original is already back at its path.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(backupFilePath);
            }
        }

        /// <summary>
        /// Runs the whole sequence for one patch. The archive is downloaded and its hash checked,
        /// then it is decompressed and its entries applied in definition order, and the temp folder
        /// is removed last.
        /// </summary>
        private void HandleFullUpdate(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, patch.From, patch.To));
            DownloadArchive(patch);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLocalizedMessages().UpdateDecompressingArchive, patch.From, patch.To));
            DecompressArchive(patch);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateArchiveDecompressed, patch.From, patch.To));
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateProcessingFiles, patch.From, patch.To));

            foreach (var entry in patch.Entries)
            {
                ApplyEntry(patch, entry);
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.FromDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
        }

        /// <summary>
        /// Unlike an updated file, an attribute-only entry that resolves outside the game folder
        /// raises an exception rather than being skipped.
        /// </summary>
        private void UpdateFileAttributes(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var filePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);
            if (!IsInsideFolder(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), filePath.FullPath))
            {
                throw new System.InvalidOperationException("The entry path points outside the game folder: " + entry.RelativePath);
            }
            RefreshDefinition(filePath.FullPath, entry);
        }

        /// <summary>
        /// Compares fully resolved paths, so ".." segments are settled first. With folder "/game",
        /// the path "/game/../etc/x" resolves to "/etc/x" and fails the "/game/" prefix.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty or null folder means the current directory.
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            var full = System.IO.Path.GetFullPath(path);
            // Appending a separator stops sibling names from matching. Without it, "/gamex/a"
            // would pass for "/game"; with it, the root "/game/" rejects it, and so does "/game"
            // itself.
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            // Ordinal comparison is case-sensitive, so paths that differ only in letter case do
            // not match.
            return full.StartsWith(root, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Copies the entry's recorded attributes and last write time onto the file on disk, so
        /// both match the patch definition.
        /// </summary>
        private void EnsureDefinition(string filePath, PatchDefinitionEntry entry)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetFileAttributes(FilePath.FromFile(filePath), entry.Attributes);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetLastWriteTime(FilePath.Parse(filePath), entry.LastWriting);
        }

        /// <summary>
        /// Does the same work as DecompressPatch: it creates the per-patch folder and decompresses
        /// the downloaded archive into it.
        /// </summary>
        private void ExtractPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.From(uncompressedPath));
            Compressor.Decompress(uncompressedPath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
        }

        /// <summary>
        /// Sums TotalSize over every pending patch in a long and hands the sum to the context. For
        /// example, patches of 100 and 250 bytes give 350.
        /// </summary>
        private void CalculateTotalBytesToDownload()
        {
            long total = 0;
            foreach (var patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesToApply)
            {
                total += patch.TotalSize;
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetTotalBytes(total);
        }

        /// <summary>
        /// Returns the inherited Context; every settings, file-system, logger and progress call in
        /// this class goes through it.
        /// </summary>
        private UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW
        {
            get { return Context; }
        }

        /// <summary>
        /// Every patch takes the full update path.
        /// </summary>
        private void HandlePatch(PatchDefinition patch)
        {
            HandleFullUpdate(patch);
        }

        private void DecompressPatchArchive(PatchDefinition patch)
        {
            DecompressPatch(patch);
        }

        private void DecompressArchive(PatchDefinition patch)
        {
            ExtractPatch(patch);
        }

        private void ApplyDefinition(string filePath, PatchDefinitionEntry entry)
        {
            EnsureDefinition(filePath, entry);
        }

        private void RefreshDefinition(string filePath, PatchDefinitionEntry entry)
        {
            EnsureDefinition(filePath, entry);
        }

        private void DownloadPatchArchive(PatchDefinition patch)
        {
            DownloadArchive(patch);
        }

        /// <summary>
        /// Downloads the patch archive until its hash is the definition's, at most the configured
        /// number of times.
        /// </summary>
        private void DownloadArchive(PatchDefinition patch)
        {
            // The download is written into the patches temp folder, but the hash is read from this
            // archive path, so the two settings must point to the same file.
            string archivePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To);
            // If the attempt setting is zero or negative, the loop never runs and the method
            // throws at once.
            for (int attempt = 0; attempt < WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.PatchDownloadAttempts; attempt++)
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Downloader.Download(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetRemotePatchArchiveUrl(patch.From, patch.To), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetPatchesTempFolderPath(), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress);
                if (Hashing.GetFileHash(archivePath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem) == patch.Hash)
                {
                    return;
                }

                // An archive with a wrong hash is deleted before the next attempt. With three
                // attempts that all mismatch, there are three downloads and three deletes before
                // the exception.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(FilePath.Create(archivePath));
            }

            throw new PatchArchiveValidationException();
        }

        private void ApplyPatchEntry(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            ApplyEntry(patch, entry);
        }

        /// <summary>
        /// Chooses the work by the entry's operation; an operation not listed here leaves the entry
        /// untouched.
        /// </summary>
        private void ApplyEntry(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            switch (entry.Operation)
            {
                case PatchOperation.Added:
                    // An added file is copied whole from the decompressed archive at the same
                    // relative path it will take in the game folder.
                    var source = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath);
                    var target = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);
                    // The parent directory is created first, so entries in new subfolders can be
                    // copied.
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.GetDirectory(target));
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Copy(source, target);
                    ApplyDefinition(target.FullPath, entry);
                    break;
                case PatchOperation.Deleted:
                    // The deleted path is combined from the game folder and the entry's relative
                    // path, with no inside-folder check as the other cases have.
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath));
                    break;
                case PatchOperation.Updated:
                    ApplyUpdatedFile(patch, entry);
                    break;
                case PatchOperation.ChangedAttributes:
                    UpdateFileAttributes(patch, entry);
                    break;
            }
        }
    }
}
