/*
 * Applies a chain of version-to-version patches to a game folder, using the context passed to the
 * constructor for settings, file access, downloads, logging and the installed version. For each
 * pending patch, Update downloads the archive and checks its hash, with retries. It then extracts
 * the archive and dispatches each entry by its operation to a copy, delta-rebuild, delete or
 * attribute handler. Only after all of a patch's entries succeed is the installed version
 * advanced. Any exception stops the chain at that patch.
 */
using System;
using System.Linq;
using Launcher.Core;

public partial class BackgroundLauncherUpdater : IUpdater
{
	/// <summary>
	/// Applies the entry's recorded attributes and last-write time to the given path.
	/// </summary>
	private void EnsureDefinition(string directory, PatchDefinitionEntry entry)
	{
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetFileAttributes(FilePath.Parse(directory), entry.Attributes);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetLastWriteTime(FilePath.Create(directory), entry.LastWriting);
	}

	/// <summary>
	/// Makes at least one attempt even if the configured count is zero or negative, because the
	/// check comes after the body. For example, with 3 attempts, two hash mismatches and a match on
	/// the third try, the archive is deleted twice and the method returns normally.
	/// </summary>
	private void DownloadPatch(PatchDefinition patch)
	{
		// The temp folder is created first because the download writes into it.
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.Wrap(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetPatchesTempFolderPath()));
		string archivePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To);
		int attempts = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.PatchDownloadAttempts;
		bool failed = true;
		do
		{
			try
			{
				// Any exception from the download or the hash check is swallowed, so it counts as
				// one used attempt rather than ending the method.
				WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Downloader.Download(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetRemotePatchArchiveUrl(patch.From, patch.To), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetPatchesTempFolderPath(), new Action<long>(OnPatchDownloadProgress));
				// Success requires the hash of the file at the archive path to equal the hash
				// recorded in the patch definition.
				if (Hashing.GetFileHash(archivePath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem) == patch.Hash)
				{
					failed = false;
					break;
				}
			}
			catch
			{
			}
			// A mismatched or partial archive is removed so the next attempt starts without it.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(FilePath.Of(archivePath));
			attempts--;
			ILogger logger = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger;
			string[] parts = new string[9] { "] process COMPLETED! <===", patch.From?.ToString(), null, null, null, null, null, null, null };
			parts[0] = "\r\n";
			parts[2] = patch.To?.ToString();
			parts[8] = "Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files.";
			logger.Debug(string.Concat(parts), "/Users/jdoe/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 127L, "");
		}
		while (attempts > 0);
		// Reached with failed still true only when every attempt was used up without a matching
		// hash.
		if (failed)
		{
			throw new PatchArchiveValidationException();
		}
	}

	/// <summary>
	/// Creates the extraction folder for this From/To pair, then unpacks the downloaded archive
	/// into it, so the entry handlers can read files from there.
	/// </summary>
	private void DecompressPatch(PatchDefinition patch)
	{
		string directory = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromPath(directory));
		Compressor.Decompress(directory, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
	}

	/// <summary>
	/// True when the index entry's starting version equals the installed version.
	/// </summary>
	private bool IsPatchFromCurrentVersion(PatchIndexEntry entry)
	{
		return entry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion);
	}

	/// <summary>
	/// True if any index entry starts at the installed version; an empty index gives false.
	/// </summary>
	public bool IsUpdateAvailable()
	{
		return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesIndex.Patches.Any(MatchesCurrentVersion);
	}

	public bool IsPatchAvailable()
	{
		return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesIndex.Patches.Any(IsCurrentVersionPatch);
	}

	private void EnsureFileDefinition(string directory, PatchDefinitionEntry entry)
	{
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetFileAttributes(FilePath.FromString(directory), entry.Attributes);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetLastWriteTime(FilePath.From(directory), entry.LastWriting);
	}

	/// <summary>
	/// Does the same work as DecompressPatch.
	/// </summary>
	private void DecompressPatchArchive(PatchDefinition patch)
	{
		string directory = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.Parse(directory));
		Compressor.Decompress(directory, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
	}

	/// <summary>
	/// Adds the Size of every entry and then each definition's TotalSize, so both amounts count
	/// toward the result; with no definitions the result is 0.
	/// </summary>
	public long GetTotalPatchesSize()
	{
		long total = 0L;
		foreach (PatchDefinition patchDefinition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
		{
			foreach (PatchDefinitionEntry patchDefinitionEntry in patchDefinition.Entries)
			{
				total += patchDefinitionEntry.Size;
			}
			total += patchDefinition.TotalSize;
		}
		return total;
	}

	/// <summary>
	/// Resolves the entry's relative path against the game folder and deletes that file.
	/// </summary>
	private void DeleteEntryFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		FilePath path = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), file.RelativePath);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(path);
	}

	/// <summary>
	/// Entries whose operation matches none of these four cases are neither handled nor reported.
	/// </summary>
	private void HandleFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		PatchOperation operation = file.Operation;
		switch (operation)
		{
		case PatchOperation.ChangedAttributes:
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogDebug(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLogMessages().ProcessingChangedAttributes, file.RelativePath));
			HandleChangedAttributesFile(patch, file);
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.ChangedAttributesFile, file.RelativePath), file.Size);
			break;
		case PatchOperation.Added:
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogDebug(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLogMessages().ProcessingAdded, file.RelativePath));
			HandleAddedFile(patch, file);
			// Added files report progress through their own method; the other three operations use
			// ReportProgress with the entry size.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportAddedFileProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.AddedFile, file.RelativePath), file.Size);
			break;
		case PatchOperation.Deleted:
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogDebug(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLogMessages().ProcessingDeleted, file.RelativePath));
			HandleDeletedFile(patch, file);
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.DeletedFile, file.RelativePath), file.Size);
			break;
		case PatchOperation.Updated:
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogDebug(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLogMessages().ProcessingUpdated, file.RelativePath));
			HandleUpdatedFile(patch, file);
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdatedFile, file.RelativePath), file.Size);
			break;
		}
	}

	private bool StartsFromCurrentVersion(PatchIndexEntry entry)
	{
		return entry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion);
	}

	/// <summary>
	/// Shared by all methods: it supplies settings, file system, downloader, logger, index and
	/// patch lists, and holds the current version.
	/// </summary>
	private readonly UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

	public BackgroundLauncherUpdater(UpdatingContext context)
	{
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = context;
	}

	/// <summary>
	/// Applies the pending patches in order, recording each new installed version.
	/// </summary>
	public void Update()
	{
		// Patches are applied in list order, so each one starts from the version the previous one
		// set.
		foreach (PatchDefinition patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchesToApply)
		{
			DownloadPatch(patch);
			DecompressPatch(patch);
			foreach (PatchDefinitionEntry file in patch.Entries)
			{
				HandleFile(patch, file);
			}

			// Clears the temp folder; DownloadPatch re-creates it for the next patch.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.Create(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetPatchesTempFolderPath()));
			// Set only after every entry succeeded, so a failure leaves the recorded version at
			// the patch's From.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetCurrentVersion(patch.To);
		}
	}

	private void OnPatchDownloadProgress(long bytes)
	{
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(bytes);
	}

	private bool MatchesCurrentVersion(PatchIndexEntry entry)
	{
		return IsPatchFromCurrentVersion(entry);
	}

	private bool IsCurrentVersionPatch(PatchIndexEntry entry)
	{
		return StartsFromCurrentVersion(entry);
	}

	private void HandleDeletedFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		DeleteEntryFile(patch, file);
	}

	private void HandleChangedAttributesFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		// Resolves the entry against the game folder and reapplies its attributes and write time;
		// the file contents are left unchanged.
		EnsureDefinition(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), file.RelativePath).FullPath, file);
	}

	/// <summary>
	/// Copies the file from the extracted archive into the game folder.
	/// </summary>
	private void HandleAddedFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		FilePath source = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), file.RelativePath);
		FilePath target = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), file.RelativePath);
		// The parent folder is created first because an added file may sit in a subfolder that
		// does not exist yet.
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.GetDirectory(target));
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Copy(source, target);
		// Restores the recorded attributes and write time, since the copy alone does not set them.
		EnsureFileDefinition(target.FullPath, file);
	}

	/// <summary>
	/// Rebuilds the game file from its old version and the delta in the extracted archive.
	/// </summary>
	private void HandleUpdatedFile(PatchDefinition patch, PatchDefinitionEntry file)
	{
		FilePath target = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), file.RelativePath);
		// The old file is kept beside the target, e.g. "Data/a.pak" becomes "Data/a.pak.bak".
		FilePath backup = FilePath.Create(target.FullPath + ".bak");
		// The delta for an entry sits in the extracted archive under its relative path plus
		// ".vcdiff".
		FilePath delta = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), file.RelativePath + ".vcdiff");
		// Moving the file aside first lets the delta read the old contents from the backup while
		// writing the new file at the original path.
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Move(target, backup);
		try
		{
			DeltaPatcher.Apply(backup.FullPath, delta.FullPath, target.FullPath);
			EnsureFileDefinition(target.FullPath, file);
		}
		catch
		{
			// Removes any partly written output before the old file is moved back, then rethrows
			// so Update stops at this patch.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(target);
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Move(backup, target);
			throw;
		}
		finally
		{
			// Runs on both paths; after a failure the backup has already been moved back to the
			// target.
			WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(backup);
		}
	}
}
