using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// Files waiting to be downloaded, taken by several workers at once.
/// </summary>
public class DownloadQueue
{
    private readonly ConcurrentQueue<UpdatingEntry> entries = new ConcurrentQueue<UpdatingEntry>();

    /// <summary>
    /// The entries with something to download; empty files are created without a download.
    /// </summary>
    public static DownloadQueue Create(List<UpdatingEntry> entries, DownloadSettings settings)
    {
        DownloadQueue queue = new DownloadQueue();
        foreach (UpdatingEntry entry in entries)
        {
            if (entry.Size > 0L)
            {
                queue.Add(entry);
            }
        }

        return queue;
    }

    public void Add(UpdatingEntry entry)
    {
        entries.Enqueue(entry);
    }

    public bool TryTake(out UpdatingEntry entry)
    {
        return entries.TryDequeue(out entry);
    }

    public int GetCount()
    {
        return entries.Count + chunks.Count;
    }

    /// <summary>
    /// A chunk waiting in the queue; the first chunk of a file notifies its start, the last its
    /// completion.
    /// </summary>
    public class Entry
    {
        public DownloadChunk Job;

        public bool NotifyStart;

        public bool NotifyCompletion;
    }

    private readonly ConcurrentQueue<Entry> chunks = new ConcurrentQueue<Entry>();

    /// <summary>
    /// The files' byte ranges of at most the chunk size, in order.
    /// </summary>
    public static DownloadQueue Split(List<DownloadJob> files, DownloadSettings settings)
    {
        DownloadQueue queue = new DownloadQueue();
        foreach (DownloadJob file in files)
        {
            for (long start = 0; start < file.Entry.Size; start += settings.ChunkSize)
            {
                long end = System.Math.Min(start + settings.ChunkSize, file.Entry.Size) - 1;
                queue.chunks.Enqueue(new Item { Job = new DownloadChunk(file, start, end), NotifyStart = start == 0, NotifyCompletion = end == file.Entry.Size - 1 });
            }
        }

        return queue;
    }

    public bool IsCompleted
    {
        get { return chunks.IsEmpty; }
    }

    public bool TryTake(out Entry entry)
    {
        return chunks.TryDequeue(out entry);
    }

    /// <summary>
    /// Puts back a chunk whose download was stopped.
    /// </summary>
    public void Requeue(DownloadChunk job)
    {
        Add(job);
    }

    /// <summary>
    /// A queued file or chunk as the whole-file workers read it.
    /// </summary>
    public class Item : Entry
    {
        public DownloadChunk Entry
        {
            get { return Job; }
        }

        public bool NotifyEnd
        {
            get { return NotifyCompletion; }
        }
    }

    /// <summary>
    /// One item a file, so that each file is downloaded whole by one worker.
    /// </summary>
    public static DownloadQueue VVVWVWVWWWWWVWWVVWVWVWVVWVVVVVWWVVWVWVVWVVVVWWW(List<DownloadJob> files, DownloadSettings settings)
    {
        DownloadQueue queue = new DownloadQueue();
        foreach (DownloadJob file in files)
        {
            if (file.Entry.Size > 0L)
            {
                queue.chunks.Enqueue(new Item { Job = new DownloadChunk(file, 0, file.Entry.Size - 1), NotifyStart = true, NotifyCompletion = true });
            }
        }

        return queue;
    }

    public static DownloadQueue VWVWVWWVVWVWWVWVVWVVWWWVVVWWWVWWVWWVWVVWWVWVVWV(List<DownloadJob> files, DownloadSettings settings)
    {
        return VVVWVWVWWWWWVWWVVWVWVWVVWVVVVVWWVVWVWVVWVVVVWWW(files, settings);
    }

    public bool TryTake(out Item item)
    {
        Entry entry;
        bool taken = chunks.TryDequeue(out entry);
        item = entry as Item;
        return taken;
    }

    public bool TryDequeue(out Item item)
    {
        return TryTake(out item);
    }

    public void Add(DownloadChunk chunk)
    {
        chunks.Enqueue(new Item { Job = chunk });
    }

    private DownloadQueue failures;

    /// <summary>
    /// The chunks that could not be downloaded.
    /// </summary>
    public DownloadQueue GetFailures()
    {
        return System.Threading.LazyInitializer.EnsureInitialized(ref failures);
    }

    public void MarkFailed(DownloadChunk chunk)
    {
        GetFailures().Add(chunk);
    }
}
