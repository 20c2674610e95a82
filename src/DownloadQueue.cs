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
}
