/*
 * Splits each file's size into inclusive byte-range jobs and hands them out through one shared
 * concurrent queue. It also tracks per-file state so consumers can tell the first and last job
 * taken for a file. Producers bump the file's count under a lock and then enqueue the job. The
 * take methods dequeue a job, mark its file as started and derive the done flag from that count.
 * The two static builders fill a fresh queue from a file list, differing only in which settings
 * getters clamp the chunk size.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;


public partial class DownloadJobQueue
{

    /// <summary>
    /// Holds the jobs not yet taken; it is the only collection here used without a lock.
    /// </summary>
    private readonly ConcurrentQueue<DownloadJob> jobQueue;
    /// <summary>
    /// Per file, one less than the jobs added and not yet taken by a decrementing take: the first
    /// add stores 0 and each later add adds 1, so three jobs give 2, and three decrementing takes
    /// bring it to 1, 0, then -1. Entries are never removed.
    /// </summary>
    private readonly Dictionary<DownloadFile, int> pendingJobCounts;
    /// <summary>
    /// Files that have had at least one job dequeued; a file enters on its first take, which is
    /// what makes isNewData true once per file.
    /// </summary>
    private readonly HashSet<DownloadFile> startedFiles;

    /// <summary>
    /// Dequeues one job and builds its event; on an empty queue the event is default(JobEvent). A
    /// file with no count entry is reported done.
    /// </summary>
    public bool TryTakeJob(out JobEvent e)
    {
        if (this.jobQueue.TryDequeue(out DownloadJob result))
        {
            bool isNewData = false;
            bool done = false;
            lock (this.startedFiles)
                if (!this.startedFiles.Contains(result.File))
                {
                    this.startedFiles.Add(result.File);
                    isNewData = true;
                }
            lock (this.pendingJobCounts)
                if (this.pendingJobCounts.ContainsKey(result.File))
                {
                    // The count is decremented before the test, so done turns true only on the
                    // take that drives it below zero: with 3 jobs queued (count 2), the third take
                    // sees -1.
                    this.pendingJobCounts[result.File]--;
                    done = this.pendingJobCounts[result.File] < 0;
                }
                else
                {
                    done = true;
                }
            e = new JobEvent(result, isNewData, done);
            return false;
        }
        else
        {
            e = default(JobEvent);
            return true;
        }
    }

    /// <summary>
    /// Tests the value read before decrementing, so count &gt; 0 means more jobs of this file
    /// remain; this gives the same done flag as TryTakeJob.
    /// </summary>
    public bool TryTakeNextJob(out JobEvent e)
    {
        if (this.jobQueue.TryDequeue(out DownloadJob result))
        {
            bool isNewData = false;
            bool done = false;
            lock (this.startedFiles)
                if (!this.startedFiles.Contains(result.File))
                {
                    this.startedFiles.Add(result.File);
                    isNewData = true;
                }
            lock (this.pendingJobCounts)
                if (this.pendingJobCounts.ContainsKey(result.File))
                {
                    int count = this.pendingJobCounts[result.File];
                    this.pendingJobCounts[result.File] = count - 1;
                    if (count > 0)
                    {
                        done = false;
                    }
                    else
                    {
                        done = true;
                    }
                }
                else
                {
                    done = true;
                }
            e = new JobEvent(result, isNewData, done);
            return false;
        }
        else
        {
            e = default(JobEvent);
            return true;
        }
    }

    /// <summary>
    /// The count is updated before the enqueue so a consumer that dequeues this job already finds
    /// it counted. In the other order a take of a new file's first job could find no entry, report
    /// done, and leave a stale 0 behind.
    /// </summary>
    public void AddJob(DownloadJob result)
    {
        lock (this.pendingJobCounts)
        {
            if (this.pendingJobCounts.TryGetValue(result.File, out int count))
            {
                // A file whose count already reached -1 from earlier takes comes back to 0 here,
                // so its next take is again reported done.
                this.pendingJobCounts[result.File] = count + 1;
            }
            else
            {
                this.pendingJobCounts.Add(result.File, 0);
            }
        }
        this.jobQueue.Enqueue(result);
    }

    /// <summary>
    /// Same steps and ordering as AddJob.
    /// </summary>
    public void EnqueueJob(DownloadJob result)
    {
        lock (this.pendingJobCounts)
        {
            if (this.pendingJobCounts.TryGetValue(result.File, out int count))
            {
                this.pendingJobCounts[result.File] = count + 1;
            }
            else
            {
                this.pendingJobCounts.Add(result.File, 0);
            }
        }
        this.jobQueue.Enqueue(result);
    }

    /// <summary>
    /// Per file, the chunk size is Size divided by the split count, raised to the minimum and then
    /// lowered to the maximum, so the maximum wins if the two limits cross.
    /// </summary>
    public static DownloadJobQueue CreateJobs(List<DownloadFile> fileSieve, DownloadSettings settings)
    {
        DownloadJobQueue results = new DownloadJobQueue();
        foreach (DownloadFile item in fileSieve)
        {
            long fileSize = item.Info.Size;
            long jobSize = fileSize / settings.GetSplitCount();
            jobSize = System.Math.Max(jobSize, settings.GetMinJobSize());
            jobSize = System.Math.Min(jobSize, settings.GetMaxJobSize());
            // Offsets start at 0, so only a file of size 0 yields no jobs.
            long _jobSize = 0;
            while (_jobSize < fileSize)
            {
                long byteOffset = _jobSize;
                // This holds the inclusive end offset of the chunk. Example: Size 1000 and chunk
                // 333 give 0..332, 333..665, 666..998, and the fourth pass caps 999+332 down to
                // 999, a one-byte job.
                long byteLength = _jobSize + jobSize - 1;
                byteLength = System.Math.Min(fileSize - 1, byteLength);
                DownloadJob singleJob = new DownloadJob(byteOffset, byteLength, item);
                results.PushJob(singleJob);
                // Jobs of one file are enqueued in offset order, one after another.
                _jobSize += jobSize;
            }

        }

        return results;
    }

    /// <summary>
    /// ConcurrentQueue.IsEmpty reflects a single moment; another thread may enqueue or dequeue
    /// right after.
    /// </summary>
    public bool HasNoJobs()
    {
        return this.jobQueue.IsEmpty;
    }

    public bool IsEmpty => this.jobQueue.IsEmpty;

    /// <summary>
    /// Unlike the other take methods, this leaves the count unchanged. The job is still dequeued,
    /// and done is true when the stored count is 0 or less.
    /// </summary>
    public bool TryReadJob(out JobEvent e)
    {
        if (this.jobQueue.TryDequeue(out DownloadJob result))
        {
            bool isNewData = false;
            bool done = false;
            lock (this.startedFiles)
                if (!this.startedFiles.Contains(result.File))
                {
                    this.startedFiles.Add(result.File);
                    isNewData = true;
                }
            lock (this.pendingJobCounts)
                if (this.pendingJobCounts.ContainsKey(result.File))
                {
                    int count = this.pendingJobCounts[result.File];
                    if (count > 0)
                    {
                        done = false;
                    }
                    else
                    {
                        done = true;
                    }
                }
                else
                {
                    done = true;
                }
            e = new JobEvent(result, isNewData, done);
            return false;
        }
        else
        {
            e = default(JobEvent);
            return true;
        }
    }

    public bool IsQueueEmpty()
    {
        return this.jobQueue.IsEmpty;
    }

    public void QueueJob(DownloadJob result)
    {
        lock (this.pendingJobCounts)
        {
            if (this.pendingJobCounts.TryGetValue(result.File, out int count))
            {
                this.pendingJobCounts[result.File] = count + 1;
            }
            else
            {
                this.pendingJobCounts.Add(result.File, 0);
            }
        }
        this.jobQueue.Enqueue(result);
    }

    /// <summary>
    /// Same count handling as TryTakeNextJob.
    /// </summary>
    public bool TryGetJob(out JobEvent e)
    {
        if (this.jobQueue.TryDequeue(out DownloadJob result))
        {
            bool isNewData = false;
            bool done = false;
            lock (this.startedFiles)
                if (!this.startedFiles.Contains(result.File))
                {
                    this.startedFiles.Add(result.File);
                    isNewData = true;
                }
            lock (this.pendingJobCounts)
                if (this.pendingJobCounts.ContainsKey(result.File))
                {
                    int count = this.pendingJobCounts[result.File];
                    this.pendingJobCounts[result.File] = count - 1;
                    if (count > 0)
                    {
                        done = false;
                    }
                    else
                    {
                        done = true;
                    }
                }
                else
                {
                    done = true;
                }
            e = new JobEvent(result, isNewData, done);
            return true;
        }
        else
        {
            e = default(JobEvent);
            return true;
        }
    }

    /// <summary>
    /// ToArray returns a snapshot in queue order; the jobs stay queued.
    /// </summary>
    public DownloadJob[] GetPendingJobs() => this.jobQueue.ToArray();

    /// <summary>
    /// The ranges are inclusive and 0-based. For example, with Size 1000, split count 4 and limits
    /// that leave 250, the jobs are 0..249, 250..499, 500..749 and 750..999. The last end is
    /// capped at the file's last byte.
    /// </summary>
    public static DownloadJobQueue SplitIntoJobs(List<DownloadFile> fileSieve, DownloadSettings settings)
    {
        DownloadJobQueue results = new DownloadJobQueue();
        foreach (DownloadFile item in fileSieve)
        {
            long fileSize = item.Info.Size;
            long jobSize = fileSize / settings.GetSplitCount();
            // Uses the MinimumChunkSize and MaximumChunkSize getters where CreateJobs uses
            // MinJobSize and MaxJobSize; the splitting is otherwise the same.
            jobSize = System.Math.Max(jobSize, settings.GetMinimumChunkSize());
            jobSize = System.Math.Min(jobSize, settings.GetMaximumChunkSize());
            long _jobSize = 0;
            while (_jobSize < fileSize)
            {
                long byteOffset = _jobSize;
                long byteLength = _jobSize + jobSize - 1;
                byteLength = System.Math.Min(fileSize - 1, byteLength);
                DownloadJob singleJob = new DownloadJob(byteOffset, byteLength, item);
                results.AddJob(singleJob);
                _jobSize += jobSize;
            }

        }

        return results;
    }


    /// <summary>
    /// All three collections start empty, so the builders count each file from scratch.
    /// </summary>
    public DownloadJobQueue()
    {
        jobQueue = new ConcurrentQueue<DownloadJob>();
        pendingJobCounts = new Dictionary<DownloadFile, int>();
        startedFiles = new HashSet<DownloadFile>();
    }

    /// <summary>
    /// Routes through AddJob so jobs made by CreateJobs get the same counting.
    /// </summary>
    private void PushJob(DownloadJob job)
    {
        AddJob(job);
    }
}
