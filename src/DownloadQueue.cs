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
        return entries.Count;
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
                queue.chunks.Enqueue(new Entry { Job = new DownloadChunk(file, start, end), NotifyStart = start == 0, NotifyCompletion = end == file.Entry.Size - 1 });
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
        chunks.Enqueue(new Entry { Job = job });
    }
}
