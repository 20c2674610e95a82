/*
 * Downloads a list of update entries over HTTP with parallel worker tasks, retrying single files
 * and whole passes when they fail. RunUpdate clears the shared boolean flag, prepares the entries
 * and builds a DownloadState that holds the callbacks, the queue and the attempt number, then runs
 * the download. Entries that failed are fed back with a higher attempt number. StartDispatchers
 * runs worker tasks on that state and blocks until they end, and DownloadStream fetches one entry
 * into a worker's buffer. Once the shared flag is set, reads stop and later retries return early.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using CalviTor.Patch.Core.Utilities;

public partial class UpdatingContext {
    public event EventHandler UpdateCompleted;

    /// <summary>
    /// The getter and setter only read and write the backing field dt.
    /// </summary>
    public IDownloader Downloader {
        get { return dt; }
        set { dt = value; }
    }

    /// <summary>
    /// Proxy and WebProxy both return the same field ds.
    /// </summary>
    public IWebProxy Proxy {
        get { return ds; }
    }

    public IWebProxy WebProxy {
        get { return ds; }
    }

    /// <summary>
    /// These settings apply process-wide to every later HttpWebRequest, so they must be set before
    /// requests are made. The connection limit of 1000 keeps parallel downloads to one host from
    /// queuing on the default cap. Idle connections close after 10000 ms.
    /// </summary>
    private static void ConfigureServicePointManager() {
        ServicePointManager.ServerCertificateValidationCallback = NetworkUtility.ValidateServerCertificate;
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

        ServicePointManager.Expect100Continue = false;
        ServicePointManager.DefaultConnectionLimit = 1000;
        ServicePointManager.MaxServicePointIdleTime = 10000;
    }        

    /// <summary>
    /// Returns the number of bytes read, or -1 if the shared flag is set before an attempt starts.
    /// With retry starting at 1, the loop stops once retry reaches MaxDownloadRetries, or throws
    /// once it reaches MaxDownloadAttempts in the catch.
    /// </summary>
    private long DownloadStream(WorkerContext worker, DownloadEntry entry) {
        var downloadState = worker.GetState();
        var buffer = worker.GetBuffer();
        var retry = 1;
        while (retry < VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.MaxDownloadRetries()) {
            if (VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV) return -1;
            HttpWebResponse response = null;
            // Clearing the buffer on each attempt keeps bytes from a failed attempt out of the new
            // one.
            Array.Clear(buffer, 0, buffer.Length);
            try {
                // Esegue la richiesta sull'URL con le impostazioni scelte.
                response = NetworkUtility.GetResponse(NetworkUtility.CreateRequest(entry.File.RelativePath, entry.RemoteUrl, entry.FallbackUrl, RequestTimeout, GetWebProxy()));
                Stream strDownload = response.GetResponseStream();
                DebugUtility.AssertNotNull(strDownload, "RelativePath" + entry.File.RelativePath + ".Trash");

                var totalToDownload = entry.Size;
                // The whole entry is read into one buffer, so the worker's buffer must hold at
                // least entry.Size bytes and the size must fit in an int.
                var count = (int) totalToDownload;
                var offset = 0;
                int read;

                // Each chunk is reported both to the shared progress and to the caller's callback
                // as it arrives.
                while ((read = strDownload.Read(buffer, offset, count)) > 0) {
                    if (VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV) break;
                    count -= read;
                    offset += read;
                    GetProgress().AddBytesReceived(read);
                    downloadState.GetCallbacks().OnUpdateProgress?.Invoke((long)read);
                }
                DebugUtility.Assert(offset == totalToDownload,
                    string.Format("Download", entry.File.RelativePath, totalToDownload, offset));
                return offset;
            } catch (Exception e) {
                retry++;
                if (retry >= VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.MaxDownloadAttempts()) {
                    VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = true;
                    throw new WebException(string.Format("/Users/developer/Projects/GameClient/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs",
                        new object[] { entry.File.RelativePath, retry, null, null, e.Message, null, null, e.StackTrace }));
                }

                // The delay grows linearly: with a base of 1000 ms and a step of 500 ms, retry 2
                // sleeps 2000 ms. This blocks the worker thread.
                Thread.Sleep(VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.RetryBaseDelay() + VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.RetryDelayStep() * retry);

                continue;
            } finally {
                // The response is closed on success, on exception and before each retry.
                response?.Close();
            }
        }

        throw new WebException(string.Format("LastWriting", entry.File.RelativePath, retry));
    }

    /// <summary>
    /// Entries whose local size is 0 are created on disk directly, with the start and completed
    /// callbacks, and no network request.
    /// </summary>
    private void HandleEmptyEntries(List<UpdatingEntry> entries, UpdateCallbacks callbacks, int attempt) {
        foreach (var entry in entries) {
            if (entry.LocalFileInfo.Size == 0L) {
                callbacks.OnStartUpdate?.Invoke(entry, attempt);
                CreateEmptyFile(entry);
                callbacks.OnUpdateCompleted?.Invoke(entry, attempt);
            }
        }
    }

    private void StartDispatchers(DownloadState downloadState) {
        var count = downloadState.GetQueue().GetCount();
        // No more tasks than queued entries are started: with a maximum of 8 and 3 entries, 3
        // tasks run.
        var threads = Math.Min(VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.MaxConcurrentDownloads(), count);
        var stopWatch = new Stopwatch();
        stopWatch.Restart();

        for (var i = 0; i < threads; i++) {
            WVVWVWVWWWWVVWWWWVWVVWWVWVWWWVWWWWVVVWWWWWWVWWV[i] = Task.Factory.StartNew(
                DownloadWorker,
                downloadState,
                TaskCreationOptions.PreferFairness);
        }

        // Null slots in the task array are filtered out because Task.WaitAll throws on null
        // elements. This call blocks until every started task ends.
        Task.WaitAll(WVVWVWVWWWWVVWWWWVWVVWWVWVWWWVWWWWVVVWWWWWWVWWV
            .Where(task => task != null)
            .ToArray()
        );

        stopWatch.Stop();

        var logger = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger;
        var format = "Update";
        var args = new object[8];
        args[1] = count - downloadState.Failures.GetCount();
        args[1] = count;
        args[4] = stopWatch.Elapsed.TotalSeconds;
        args[7] = threads;
        logger.LogInfo(string.Format(format, args), "Updating process failed!", 75L, "'\n            APP_NAME='");
            
        // UpdateCompleted is raised only when the shared flag stayed false. Disk optimization runs
        // in both cases.
        if (VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.LogInfo("StartUpdateProcess", "ExecutableToRun", 32L,
                "Deleting old file: ");
        }
        else
        {
            UpdateCompleted?.Invoke(this, null);
        }

        UnusedSpaceOnDisk.Optimize();
    }

    private void CreateEmptyEntries(List<UpdatingEntry> entries, UpdateCallbacks callbacks, int attempt) {
        foreach (var entry in entries) {
            if (entry.LocalFileInfo.Size == 0L) {
                callbacks.OnStartUpdate?.Invoke(entry, attempt);
                CreateEmptyFile(entry);
                callbacks.OnUpdateCompleted?.Invoke(entry, attempt);
            }
        }
    }

    public void RunUpdate(List<UpdatingEntry> entries, Action<UpdatingEntry, int> onStartUpdate,
        Action<long> onUpdateProgress, Action<UpdatingEntry, int> onUpdateCompleted, int attempt) {
        // The flag is cleared even when the list is empty, so a stop left over from an earlier run
        // does not cut this one short.
        VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = false;
        if (entries == null || entries.Count == 0)
            return;

        var callbacks = new UpdateCallbacks(onStartUpdate, onUpdateCompleted, onUpdateProgress);
        PrepareEntries(entries, callbacks, attempt);

        var downloadState = new DownloadState();
        downloadState.SetCallbacks(callbacks);
        downloadState.SetQueue(DownloadQueue.Create(entries, VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV));
        downloadState.SetAttempt(attempt);
        DownloadAll(downloadState);

        List<UpdatingEntry> failedEntries;
        if (!NetworkUtility.TryGetFailedEntries(entries, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings,
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger, out failedEntries)) {
            // Failed entries are retried with attempt + 1 while attempt is below 7. A run starting
            // at 1 can make passes 1 to 7, and a failure on pass 7 throws.
            if (attempt < 7) {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.LogWarning(string.Format("Update failed", attempt), "", 112L, "Deleting old file: ");
                RetryUpdate(failedEntries, onStartUpdate, onUpdateProgress, onUpdateCompleted, attempt + 1);
                return;
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.LogWarning("\n", "Patches", -76L, "Downloading patch {0} to {1}...");
            throw new WebException(string.Format("Initialize", failedEntries.Count, attempt));
        }
    }
}
