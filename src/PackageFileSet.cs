/*
 * Keeps one stream per package file, keyed by FileKey, so repeated requests for the same file
 * reuse the stream opened first. The Open and Get methods call an Ensure helper and then return
 * the stored stream. On first request for a key, that helper creates the parent directory, opens
 * the file and sizes it to the entry's Size. The Close and Dispose methods flush and dispose every
 * stored stream.
 */
using System.Collections.Generic;
using System.IO;

public class PackageFileSet
{
	PackageSource source;

	/// <summary>
	/// Maps each requested file to the stream opened for it; entries are only added, by the two
	/// Ensure helpers.
	/// </summary>
	Dictionary<FileKey, Stream> openStreams;

	//Hash of the package content
	byte[] hash;

	public PackageFileSet(PackageSource packageSource, byte[] contentHash)
	{
		Source = packageSource;
		Hash = contentHash;
		OpenStreams = new Dictionary<FileKey, Stream>();
	}

	public byte[] Hash
	{
		get => hash;
		private set => hash = value;
	}

	public Dictionary<FileKey, Stream> OpenStreams
	{
		get => openStreams;
		private set => openStreams = value;
	}

	public PackageSource Source
	{
		get => source;
		private set => source = value;
	}

	public byte[] GetHash() => hash;

	public byte[] GetHashBytes() => hash;

	public PackageSource GetSource() => source;

	public PackageSource GetPackageSource() => source;

	public Dictionary<FileKey, Stream> GetStreams() => openStreams;

	public Dictionary<FileKey, Stream> GetOpenStreams() => openStreams;

	public Dictionary<FileKey, Stream> GetStreamTable() => openStreams;

	/// <summary>
	/// The first call for a key decides the mode: if EnsureOpenOrCreate ran first, this returns
	/// that read-write stream, not a truncated one.
	/// </summary>
	public Stream OpenTruncated(FileRequest request, FileSystem fileSystem)
	{
		EnsureTruncated(request, fileSystem);
		return OpenStreams[request.Key];
	}

	public Stream OpenOrCreate(FileRequest request, FileSystem fileSystem)
	{
		EnsureOpenOrCreate(request, fileSystem);
		return OpenStreams[request.Key];
	}

	public Stream OpenTruncatedStream(FileRequest request, FileSystem fileSystem)
	{
		EnsureTruncated(request, fileSystem);
		return GetStreams()[request.Key];
	}

	public Stream GetTruncatedStream(FileRequest request, FileSystem fileSystem)
	{
		EnsureTruncated(request, fileSystem);
		return GetStreams()[request.Key];
	}

	public Stream GetOrCreateStream(FileRequest request, FileSystem fileSystem)
	{
		EnsureOpenOrCreate(request, fileSystem);
		return OpenStreams[request.Key];
	}

	void EnsureTruncated(FileRequest request, FileSystem fileSystem)
	{
		// Returning early for a known key keeps the Dictionary.Add below from throwing on a
		// duplicate key.
		if (OpenStreams.ContainsKey(request.Key))
		{
			return;
		}

		StoragePath path = StoragePath.Parse(request.Key.Path);
		fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
		// Create makes the file or empties an existing one, so the length starts at zero and the
		// file is then extended to the entry size. For example, an entry of 4096 bytes yields a
		// 4096-byte file.
		Stream fileStream = fileSystem.OpenFile(path, FileMode.Create, FileAccess.Write, FileShare.Write | FileShare.Delete);
		if (fileStream.Length != request.Key.Entry.Size)
		{
			fileStream.SetLength(request.Key.Entry.Size);
		}

		GetStreams().Add(request.Key, fileStream);
	}

	void EnsureOpenOrCreate(FileRequest request, FileSystem fileSystem)
	{
		if (OpenStreams.ContainsKey(request.Key))
		{
			return;
		}

		StoragePath path = StoragePath.Create(request.Key.Path);
		fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
		// OpenOrCreate keeps existing bytes; for example, a 100-byte file with an entry Size of
		// 4096 is extended to 4096, and a larger file is cut down to Size.
		Stream fileStream = fileSystem.OpenFile(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
		if (fileStream.Length != request.Key.Entry.Size)
		{
			fileStream.SetLength(request.Key.Entry.Size);
		}

		OpenStreams.Add(request.Key, fileStream);
	}

	/// <summary>
	/// Each stream is flushed before disposal; entries stay in the dictionary, so a later Open for
	/// the same key returns the disposed stream.
	/// </summary>
	public void CloseAll()
	{
		foreach (KeyValuePair<FileKey, Stream> file in GetOpenStreams())
		{
			Stream fileStream = file.Value;
			fileStream.Flush();
			fileStream.Dispose();
		}
	}

	public void CloseStreams()
	{
		foreach (KeyValuePair<FileKey, Stream> file in GetStreams())
		{
			Stream fileStream = file.Value;
			fileStream.Flush();
			fileStream.Dispose();
		}
	}

	public void DisposeAll()
	{
		foreach (KeyValuePair<FileKey, Stream> file in OpenStreams)
		{
			Stream fileStream = file.Value;
			fileStream.Flush();
			fileStream.Dispose();
		}
	}

	public void DisposeStreams()
	{
		foreach (KeyValuePair<FileKey, Stream> file in GetStreams())
		{
			Stream fileStream = file.Value;
			fileStream.Flush();
			fileStream.Dispose();
		}
	}
}
