/*
 * Applies a patch step by step to a game client directory through the file system, downloader and
 * status services held in one shared `PatcherContext`. Every entry path is resolved by
 * `GetFileWithin`, which refuses any path that lands outside its base directory. The build
 * definition archive is downloaded and checked against its hash, with retries. Files are then
 * replaced by copying, rebuilt from a VCDiff of the current file, or deleted, and each written
 * file gets the entry's attributes and last write time.
 */
using System;

using TP_VirtualLauncher.Launcher.Core;

namespace TP_VirtualLauncher.Launcher
{
    public partial class Patcher : PatcherBase
    {
        /// <summary>
        /// Set once in the constructor and read by every other member; all file, path, download and
        /// progress work goes through it.
        /// </summary>
        private readonly PatcherContext context;

        /// <summary>
        /// Resolves the path, then throws `IntegrityException` unless the full path lies under the
        /// full path of `baseDirectory`; an empty base means the current directory.
        /// </summary>
        private LocalPath GetFileWithin(string baseDirectory, string relativePath)
        {
            LocalPath file = context.FileSystem.GetFile(baseDirectory, relativePath);
            // The separator is added after trimming so the base ends with exactly one separator,
            // so "C:\Game" cannot match a sibling such as "C:\GameOld\a".
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(file.FullPath);
            // For example, base "C:\Game" with relative path "..\x.dll" gives "C:\x.dll", which
            // does not start with "C:\Game\", so the call throws.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase)) { throw new Launcher.Exceptions.IntegrityException(); }
            return file;
        }

        void UpdateFileMetadata(PatchDefinition d, PatchDefinitionEntry patchEntry)
        {
            LocalPath localFile = GetFileWithin(context.Paths.GetGameClientDirectory(), patchEntry.RelativePath);
            ApplyEntryMetadata(localFile.FullPath, patchEntry);
        }

        void DownloadBuildDefinition(PatchDefinition d)
        {
            context.FileSystem.CreateDirectory(LocalPath.FromPath(context.Paths.GetDownloadDirectory()));
            string archivePath = context.Paths.GetBuildDefinitionPath(d.From, d.To);

            bool successful = false;
            // The loop body runs at least once, and retries drops by one per failed pass while the
            // loop continues above zero, so a RetryCount of 3 gives three downloads at most.
            int retries = context.Paths.RetryCount;
            do
            {
                try
                {
                    context.Downloader.DownloadFile(context.Paths.GetBuildDefinitionUrl(d.From, d.To), context.Paths.GetDownloadDirectory(), new Action<long>(OnDownloadProgress));

                    // A match breaks out with `successful` set; a mismatch or any exception falls
                    // through to the cleanup below.
                    if (Util.CalculateHash(archivePath, context.FileSystem) == d.Hash) { successful = true; break; }
                }
                catch { }

                // The archive from a failed pass is removed before the next attempt.
                context.FileSystem.Delete(LocalPath.FromPath(archivePath));
                retries--;
                context.Status.SetStatusTextForLongOperation(
                    "0%" + d.From + "-" + d.To + "TPVirtual Launcher needs to update itself. Please enter your password to continue.",
                    "GetBuildDefinition", -2, ".");
            } while (retries > 0);
            // Reached after the retries run out with no hash match.
            if (!successful) { throw new Launcher.Exceptions.IntegrityException(); }
        }

        void CopyPatchFile(PatchDefinition d, PatchDefinitionEntry patchEntry)
        {
            LocalPath patchFile = GetFileWithin(context.Paths.GetPatchDirectory(d.From, d.To), patchEntry.RelativePath);
            LocalPath localFile = GetFileWithin(context.Paths.GetGameClientDirectory(), patchEntry.RelativePath);

            // The client file is deleted before the copy, so the copy writes to an empty target.
            context.FileSystem.Delete(localFile);
            context.FileSystem.Copy(patchFile, localFile);
            RestoreEntryMetadata(localFile.FullPath, patchEntry);
        }

        void ApplyVCDiff(PatchDefinition d, PatchDefinitionEntry patchEntry)
        {
            LocalPath localFile = GetFileWithin(context.Paths.GetGameClientDirectory(), patchEntry.RelativePath);
            // The current file is moved to this sibling path so the decoder can read it as the
            // source while writing the patched result to the original name.
            LocalPath originalFile = LocalPath.FromPath(localFile.ToString() + " have been replaced.");
            LocalPath diffFile = GetFileWithin(context.Paths.GetPatchDirectory(d.From, d.To), string.Concat(patchEntry.RelativePath, ".vcdiff"));

            try
            {
                context.FileSystem.Move(localFile, originalFile);
                VCDiffDecoder.Decode(originalFile.FullPath, diffFile.FullPath, localFile.FullPath);
                RestoreEntryMetadata(localFile.FullPath, patchEntry);
            }
            catch
            {
                // The moved-aside source goes back in place, and the failure goes on to the
                // caller.
                if (context.FileSystem.FileExists(originalFile))
                {
                    context.FileSystem.Delete(localFile);
                    context.FileSystem.Move(originalFile, localFile);
                }
                throw;
            }
            finally
            {
                // The moved-aside source is deleted whether or not decoding succeeded; after a
                // failure it is already back in place.
                context.FileSystem.Delete(originalFile);
            }
        }

        void RemovePatchFile(PatchDefinition d, PatchDefinitionEntry patchEntry)
        {
            LocalPath localFile = GetFileWithin(context.Paths.GetGameClientDirectory(), patchEntry.RelativePath);
            context.FileSystem.Delete(localFile);
        }

        void RemoveGameFile(PatchDefinition d, PatchDefinitionEntry patchEntry)
        {
            LocalPath localFile = GetFileWithin(context.Paths.GetGameClientDirectory(), patchEntry.RelativePath);
            context.FileSystem.Delete(localFile);
        }

        /// <summary>
        /// Sums each definition's `TotalSize` and reports it through `SetTotalBytes`; no files are
        /// touched.
        /// </summary>
        void RemoveOldPatchFiles()
        {
            // The total starts at 0, so with no definitions the reported size is zero.
            long totalbytes = 0;
            foreach (var a in context.PatchDefinitions) { totalbytes += a.TotalSize; }
            context.SetTotalBytes(totalbytes);
        }

        /// <summary>
        /// Adds every entry's `Size` and then the definition's `TotalSize`; one definition with
        /// entries of 10 and 20 bytes and a `TotalSize` of 50 gives 80.
        /// </summary>
        public long ComputeDownloadSize()
        {
            long totalbytes = 0;
            foreach (var a in context.PatchDefinitions)
            {
                foreach (var b in a.Entries) { totalbytes += b.Size; }
                totalbytes += a.TotalSize;
            }
            return totalbytes;
        }

        /// <summary>
        /// Sets attributes and then last write time from the entry; `ApplyDirectoryMetadata` does
        /// the same two calls.
        /// </summary>
        void ApplyFileMetadata(string path, PatchDefinitionEntry patchEntry)
        {
            context.FileSystem.SetAttributes(LocalPath.FromPath(path), patchEntry.Attributes);
            context.FileSystem.SetLastWriteTime(LocalPath.FromPath(path), patchEntry.LastWriting);
        }

        void ReportTotalPatchSize()
        {
            long totalbytes = 0;
            foreach (var a in context.PatchDefinitions) { totalbytes += a.TotalSize; }
            context.SetTotalBytes(totalbytes);
        }

        void ApplyDirectoryMetadata(string path, PatchDefinitionEntry patchEntry)
        {
            context.FileSystem.SetAttributes(LocalPath.FromPath(path), patchEntry.Attributes);
            context.FileSystem.SetLastWriteTime(LocalPath.FromPath(path), patchEntry.LastWriting);
        }

        public Patcher(PatcherContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Passed to the downloader as a callback, so byte counts go straight to the context's
        /// progress report.
        /// </summary>
        void OnDownloadProgress(long bytes)
        {
            context.ReportProgress(bytes);
        }

        /// <summary>
        /// Called by `UpdateFileMetadata`; both this and `RestoreEntryMetadata` only forward to
        /// `ApplyFileMetadata`.
        /// </summary>
        void ApplyEntryMetadata(string path, PatchDefinitionEntry patchEntry)
        {
            ApplyFileMetadata(path, patchEntry);
        }

        void RestoreEntryMetadata(string path, PatchDefinitionEntry patchEntry)
        {
            ApplyFileMetadata(path, patchEntry);
        }
    }
}
