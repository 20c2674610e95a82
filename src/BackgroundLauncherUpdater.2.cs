/*
 * Downloads a file from a URL in ranged chunks on several worker tasks and writes each chunk into
 * the target file at its own offset. Every string-based entry point here calls
 * DownloadAndInstallLauncherUpdater. That method learns the size from one probe response, resolves
 * a local path, wraps both in a single job and hands it to Download. Download splits the jobs into
 * chunks and runs MaxConcurrentDownloads tasks of Downloader_Script over one shared batch, then
 * raises DownloadComplete. The workers share a stop flag and a pause flag; each chunk passes
 * through DownloadChunk, which retries, and then WriteChunk.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Core;
using Launcher.Core.IO.Advanced.Chunked;
using Debug = Launcher.Core.Debug;

public partial class BackgroundLauncherUpdater : IDownloader {

	public void DownloadAndInstallLauncherUpdater(string url, string username, Action<long> OnDownloadProgress )
	{   
		// The probe's ContentLength becomes the entry's Size. A size of 0 is handled in Download
		// by ForwardProgress, which only creates the empty file.
		var probe = WebRequestHelper.GetResponse(WebRequestHelper.CreateRequest(url, GetRequestProxy(), GetRequestSettings()));
		var fileSize = probe.ContentLength;
		// The probe response is closed before the download so its connection is released while the
		// workers make their own ranged requests.
		probe.Close();

		var updaterFile = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Files.GetUpdaterFile(username, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Files.Resolve(UpdaterFile.FromUrl(url)));

		var launcherUpdateEntry = new BuildDefinitionEntry();
		launcherUpdateEntry.Size = fileSize;

		var job = new DownloadJob (url, null, null, updaterFile.Path, launcherUpdateEntry);
		var jobs = new List<DownloadJob>(1)
		{
			job
		};

		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.LogDebug("/Users/builder/Projects/RideClient/RideClient2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs" + updaterFile.Path, "To", 68L, "CleanAfterSafeModeUpdate");

		// Only the progress callback is passed. The start and completion callbacks are null, and
		// the worker's ?.Invoke calls skip them.
		Download(jobs, null, OnDownloadProgress, null);
	}

	public void DownloadAndInstallLauncherUpdater(string url, string username)
	{
		DownloadAndInstallLauncherUpdater(url, username, null);
	}

	public void DownloadAndInstallLauncher(string url, string username)
	{
		DownloadAndInstallLauncher(url, username, null);
	}

	public void PauseDownload()
	{
		// Workers check this flag at the top of each loop pass and sleep 150 ms while it is set,
		// so a chunk already being read still finishes.
		VVWVWVWWVWVVWWWWVVVWWVWVWWWWWVVWWVWWVWWWVWVWWVV = true;
	}

	public void StopDownload()
		{
		// The stop flag is checked by the worker loop, before each retry attempt and between
		// reads. Download resets it to false.
		VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = true;
	}

	public IWebProxy GetProxy()
	{
		return ds;
	}

	public void SetObserver(IDownloadObserver observer)
	{
		dt = observer;
	}

	public DownloadOptions GetOptions()
	{
		return du;
	}

	/// <summary>
	/// Each worker runs until stop is set or the queue is completed. A negative result requeues the
	/// chunk. An exception is logged and the entry is dropped without a completion callback.
	/// </summary>
	private void Downloader_Script ( object workerArgs )
	{
		var worker = (DownloadWorker)workerArgs;
		// One buffer per worker, sized ChunkSize and reused for every chunk, so no chunk may be
		// larger than ChunkSize. Otherwise the Read call in DownloadChunk would be asked for more
		// bytes than the array holds.
		var buffer = new WorkerBuffer(worker, new byte[VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.ChunkSize]);

		while (!VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV && !worker.Queue.IsCompleted) {
			if (VVWVWVWWVWVVWWWWVVVWWVWVWWWWWVVWWVWWVWWWVWVWWVV) {
				Thread.Sleep(150);
				continue;
			}

			DownloadQueue.Entry entry;
			// TryTake can fail while the queue is not yet completed; the loop then simply tries
			// again.
			if (!worker.Queue.TryTake(out entry)) continue;

			if (entry.NotifyStart) {
				worker.Callbacks.OnJobUpdate?.Invoke(entry.Job.DownloadJob, worker.Index);
			}

			try {
				var bytesDownloaded = ProcessJob(buffer, entry.Job);
				// DownloadChunk returns -1 only when stop is seen before an attempt; requeueing
				// keeps the chunk in the queue.
				if (bytesDownloaded < 0) {
					worker.Queue.Requeue(entry.Job);
					continue;
				}
				WriteChunk(buffer, entry.Job, bytesDownloaded);
			} catch (Exception e) {
				WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.LogException(e, "ChunkedDownloader raised an error during the main loop:", "/Users/builder/Projects/RideClient/RideClient2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs", 115L, "ProcessJob");
				continue;
			}

			if (entry.NotifyCompletion) {
				worker.Callbacks.OnJobComplete?.Invoke(entry.Job.DownloadJob, worker.Index);
			}
		}

		buffer.Release();
	}

	/// <summary>
	/// Gets or sets the downloader proxy.
	/// </summary>
	/// <value>The proxy.</value>
	public IWebProxy Proxy
	{
		get { return this.ds; }
		set { this.ds = value; }
	}

	public void ResumeDownload ()
	{
		VVWVWVWWVWVVWWWWVVVWWVWVWWWWWVVWWVWWVWWWVWVWWVV = false;
	}

	/// <summary>
	/// Makes a ranged request from RangeStart to RangeEnd and reads into the buffer until
	/// job.GetSize() bytes arrive or the stream ends. Attempts run with x from 1 while x is below
	/// GetMaxRetries(). If that returns 1 or less, no attempt is made and the final throw is
	/// reached.
	/// </summary>
	private long DownloadChunk(WorkerBuffer buffer, ChunkJob job)
	{
		var worker = buffer.GetWorker();
		var preBuffer = buffer.GetBuffer();

		int x;
		for (x = 1; x < VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.GetMaxRetries(); x++) {
			if (VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV) return -1;
			// Zeroing the buffer means bytes left over from a failed attempt never sit past what
			// the new attempt reads.
			Array.Clear(preBuffer, 0, preBuffer.Length); // Clear out the preBuffer Each run.
			try {
				using (var response = WebRequestHelper.GetResponse(WebRequestHelper.CreateRequest(job.DownloadJob.RemoteUrl, job.RangeStart, job.RangeEnd, GetProxy(), GetRequestSettings()))) {
					var responseStream = response.GetResponseStream();
					Debug.Log(responseStream, "Update" + job.DownloadJob.RemoteUrl + ".app");
					var responseLength = job.GetSize();
					// The chunk size is cast to int because it is used as an array count.
					var remainingBytes = (int)responseLength;
					var currentPosition = 0;
					int bytesRead;
					
					// The count passed to Read shrinks with remainingBytes, so reading stops at
					// the chunk's end. For a 4096-byte chunk, reads of 1500 and 2596 finish it.
					while ((bytesRead = responseStream.Read(preBuffer, currentPosition, remainingBytes)) > 0) {
						
						if (VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV) break;

						remainingBytes -= bytesRead;
						currentPosition += bytesRead;  
						
						DownloadStatistics.AddBytes(bytesRead);
						worker.GetListener().OnProgress?.Invoke(bytesRead);
					}
					
					Debug.Assert(currentPosition == responseLength,string.Format("/Users/builder/Projects/RideClient/RideClient2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs",
						job.DownloadJob.RemoteUrl,
						responseLength,
						currentPosition
						));
					
					return currentPosition;
				}

			} catch (Exception e) {
				// Reaching the retry limit sets the shared stop flag, which halts every other
				// worker as well.
				if (x >= VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.GetRetryLimit()) {
					VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = true;
					throw new WebException
						(
							string.Format("/Contents/MacOS/"
							, x
							, job.DownloadJob.RemoteUrl
							, e.Message
							, e.StackTrace
							)
						);
				}
				// The delay grows linearly. With RetryDelay 1000 and GetRetryInterval() 500, the
				// sleep after attempt 2 is 2000 ms.
				Thread.Sleep ( VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.RetryDelay + VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.GetRetryInterval() * x );
				continue;
			} 
		}

		throw new WebException(string.Format("StartGame", job.DownloadJob.RemoteUrl, x));
	}

	/// <summary>
	/// For each job whose Entry.Size is 0, fires the update callback, creates the empty file, then
	/// fires the completion callback, passing bytesRead as the int argument.
	/// </summary>
	private void ForwardProgress(
		List<DownloadJob> queue,
		DownloadCallbacks callbacks,
		int bytesRead
		)
		{
		foreach (var q in queue) {
			if(q.Entry.Size == 0 ) {
				callbacks.OnJobUpdate?.Invoke(q, bytesRead);
				AddJobToComplete(q);
				callbacks.OnJobComplete?.Invoke(q, bytesRead);
			}
		}
	}

	/// <summary>
	/// Fetches the whole body as a string through WebClient, using the stored credentials and the
	/// same proxy field.
	/// </summary>
	public string DownloadString ( DownloadJob job )
	{
		using (var wc = new System.Net.WebClient())
		{
			wc.Credentials = GetCredentials();
			wc.Proxy = GetWebProxy();
			return wc.DownloadString(job.RemoteUrl);
		}
	}

	/// <summary>
	/// Lock-free removal: if another thread swapped the delegate between the read and the exchange,
	/// the loop reads the new value and tries again.
	/// </summary>
	public void RemoveStateChangedHandler(EventHandler handler)
	{
		EventHandler current = _stateChanged;
		EventHandler previous;
		do {
			previous = current;
			var updated = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref _stateChanged, updated, previous);
		} while (current != previous);
	}

	/// <summary>
	/// Does the same as ForwardProgress: jobs of size 0 are created empty and reported as started
	/// and complete.
	/// </summary>
	private void ForwardJobUpdate(
		List<DownloadJob> queue,
		DownloadCallbacks callbacks,
		int bytesRd
		)
		{
		foreach (var q in queue) {
			if(q.Entry.Size == 0 ) {
				callbacks.OnJobUpdate?.Invoke(q, bytesRd);
				AddJobToComplete(q);
				callbacks.OnJobComplete?.Invoke(q, bytesRd);
			}
		}
	}

	public void UnsubscribeStateChanged(EventHandler handler)
	{
		EventHandler current = _stateChanged;
		EventHandler previous;
		do {
			previous = current;
			var updated = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref _stateChanged, updated, previous);
		} while (current != previous);
	}

	/// <summary>
	/// Chunk size, retry counts, delays and concurrency, shared by all workers.
	/// </summary>
	private readonly DownloadSettings VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV = new DownloadSettings();

	private bool VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV;

	private bool VVWVWVWWVWVVWWWWVVVWWVWVWWWWWVVWWVWWVWWWVWVWWVV;

	/// <summary>
	/// The proxy returned by Proxy, GetProxy, GetRequestProxy and GetWebProxy.
	/// </summary>
	private IWebProxy ds;

	private IDownloadObserver dt;

	private DownloadOptions du = new DownloadOptions();

	private NetworkCredential credentials;

	/// <summary>
	/// Backing delegate for DownloadComplete, invoked once at the end of Download.
	/// </summary>
	private EventHandler _stateChanged;

	public event EventHandler DownloadComplete
	{
		add { _stateChanged += value; }
		remove { RemoveStateChangedHandler(value); }
	}

	public DownloadMetrics DownloadSpeedMeter
	{
		// DownloadChunk feeds this counter through DownloadStatistics.AddBytes for every read.
		get { return DownloadStatistics.Counter; }
	}

	public void Cancel()
	{
		// Only sets the stop flag; it does not wait for the workers to exit.
		StopDownload();
	}

	public void Download(string url, string username, Action<long> OnDownloadProgress)
	{
		DownloadAndInstallLauncherUpdater(url, username, OnDownloadProgress);
	}

	public void DownloadFile(string url, string username, Action<long> OnDownloadProgress)
	{
		DownloadAndInstallLauncherUpdater(url, username, OnDownloadProgress);
	}

	public void VWVVWWWVWVVWWVVVVWWVVVVWWVWWVVWWWWVWVWVWVVVVVWV(string url, string username, Action<long> OnDownloadProgress)
	{
		DownloadAndInstallLauncherUpdater(url, username, OnDownloadProgress);
	}

	public void DownloadAndInstallLauncher(string url, string username, Action<long> OnDownloadProgress)
	{
		DownloadAndInstallLauncherUpdater(url, username, OnDownloadProgress);
	}

	/// <summary>
	/// Downloads the jobs' files in chunks on several workers at once, and tells who listens when
	/// they are done.
	/// </summary>
	public void Download(List<DownloadJob> jobs, Action<DownloadJob, int> onJobStarted, Action<long> onProgress, Action<DownloadJob, int> onJobCompleted)
	{
		VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = false;
		var callbacks = new DownloadCallbacks(onJobStarted, onJobCompleted, onProgress);
		// Zero-size files are created before splitting, so they need no chunk request.
		ForwardProgress(jobs, callbacks, 0);
		var batch = new DownloadJob();
		batch.SetCallbacks(callbacks);
		batch.SetChunks(DownloadChunker.Split(jobs, VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV));
		var workers = new Task[VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.MaxConcurrentDownloads()];
		for (int i = 0; i < workers.Length; i++) {
			var worker = new DownloadWorker(batch, i, null);
			workers[i] = Task.Run(() => Downloader_Script(worker));
		}
		Task.WaitAll(workers);
		_stateChanged?.Invoke(this, EventArgs.Empty);
	}

	private long ProcessJob(WorkerBuffer buffer, ChunkJob job)
	{
		return DownloadChunk(buffer, job);
	}

	/// <summary>
	/// Writes the downloaded chunk into its file, at its place.
	/// </summary>
	private void WriteChunk(WorkerBuffer buffer, ChunkJob job, long bytesDownloaded)
	{
		var path = FilePath.Create(job.DownloadJob.Path);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.GetDirectory(path));
		using (var output = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Open(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite)) {
			output.Seek(job.RangeStart, System.IO.SeekOrigin.Begin);
			output.Write(buffer.GetBuffer(), 0, (int)bytesDownloaded);
		}
	}

	/// <summary>
	/// An empty file needs no download: it is only created.
	/// </summary>
	private void AddJobToComplete(DownloadJob job)
	{
		var path = FilePath.Create(job.Path);
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.GetDirectory(path));
		WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.WriteAllBytes(path, new byte[0]);
	}

	private IWebProxy GetRequestProxy()
	{
		return ds;
	}

	private DownloadSettings GetRequestSettings()
	{
		return VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV;
	}

	private NetworkCredential GetCredentials()
	{
		return credentials;
	}

	private IWebProxy GetWebProxy()
	{
		return ds;
	}
}
