using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Core;
using Launcher.Core.Versioning;
using Version = Launcher.Core.Versioning.Version;

/// <summary>
/// The context every step of an update shares: settings, log, file system, downloader, the steps
/// to run, the progress they report and whether they replaced launcher files.
/// </summary>
public partial class UpdatingContext
{
    private FileSystem VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV;

    private IDownloader dt;

    private IWebProxy ds;

    private DownloadSettings VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV = new DownloadSettings();

    private UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

    private bool VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV;

    private Task[] WVVWVWVWWWWVVWWWWVWVVWWVWVWWWVWWWWVVVWWWWWWVWWV;

    private readonly List<string> replacedFiles = new List<string>();

    private readonly List<object> dirtyData = new List<object>();

    private long totalBytes;

    private long currentBytes;

    private long downloadLeft;

    private string status;

    /// <summary>
    /// Milliseconds a launcher file request may take.
    /// </summary>
    private int RequestTimeout = 30000;

    public UpdatingContext(LauncherSettings settings) : this(new LocalFileSystem(), settings.GetUpdaterLogFilePath(), settings.DebugMode)
    {
        Settings = settings;
        Logger = new Logger(FileSystem, settings.GetLogFilePath(), settings.DebugMode);
        Runner = new UpdateRunner(this);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = this;
        WVVWVWVWWWWVVWWWWVWVVWWVWVWWWVWWWWVVVWWWWWWVWWV = new Task[VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV.MaxConcurrentDownloads()];
        ConfigureServicePointManager();
        dt = new Updater(this);
    }

    public LauncherSettings Settings { get; }

    public Logger Logger { get; }

    public FileSystem FileSystem
    {
        get { return VWWWWVVWWVVVVWWWVVWWVWWWWVWWWWWWVWWVWWWWVWVWVVV; }
    }

    public UpdateRunner Runner { get; }

    /// <summary>
    /// What runs the update: its progress, its download speed and its stop.
    /// </summary>
    public UpdatingContext Runtime
    {
        get { return this; }
    }

    public DownloadMetrics DownloadMetrics { get; } = new DownloadMetrics();

    public LocalizedMessages LocalizedMessages { get; } = new LocalizedMessages();

    public event Action<ProgressInfo> ProgressChanged;

    /// <summary>
    /// The remote patches index, read by Initialize.
    /// </summary>
    public PatchIndex PatchesIndex { get; private set; }

    /// <summary>
    /// The installed game version.
    /// </summary>
    public Version CurrentVersion { get; private set; }

    /// <summary>
    /// The definitions of the chain of patches from the installed version, in order.
    /// </summary>
    public List<PatchDefinition> PatchesToApply { get; } = new List<PatchDefinition>();

    public List<PatchDefinition> PatchDefinitions
    {
        get { return PatchesToApply; }
    }

    public LocalizedMessages GetLocalizedMessages()
    {
        return LocalizedMessages;
    }

    /// <summary>
    /// Hands the settings and the override file under the root, when there is one, to the
    /// callback.
    /// </summary>
    public void OverrideSettings<T>(Action<LauncherSettings, T> apply) where T : IJsonSerializable
    {
        string path = Settings.GetSettingsOverridePath();
        if (File.Exists(path))
        {
            apply(Settings, new JsonSerializer().Deserialize<T>(File.ReadAllText(path)));
        }
    }

    public void RegisterUpdater(IUpdater step)
    {
        Runner.Register(step);
    }

    public void RegisterUpdateStep(IUpdater step)
    {
        RegisterUpdater(step);
    }

    /// <summary>
    /// Starts a new update: nothing replaced yet and no progress. Reads the installed version and
    /// the remote patches index, and the definitions of the patches that lead on from the installed
    /// version, one after the other.
    /// </summary>
    public void Initialize()
    {
        replacedFiles.Clear();
        dirtyData.Clear();
        totalBytes = 0;
        currentBytes = 0;
        downloadLeft = 0;
        CurrentVersion = new Version(File.ReadAllText(Settings.GetInstalledVersionPath()).Trim());
        Updater downloader = new Updater(this);
        PatchesIndex = downloader.DownloadAndDeserialize<PatchIndex>(new DownloadEntry { RemoteUrl = Settings.GetRemotePatchesIndexUrl() }, new JsonSerializer());
        PatchesToApply.Clear();
        IVersion version = CurrentVersion;
        PatchIndexEntry next;
        while ((next = PatchesIndex.Patches.Find(patch => patch.From.Equals(version))) != null)
        {
            PatchesToApply.Add(downloader.DownloadAndDeserialize<PatchDefinition>(new DownloadEntry { RemoteUrl = Settings.GetRemotePatchDefinitionUrl(next.From, next.To) }, new JsonSerializer()));
            version = next.To;
        }
    }

    /// <summary>
    /// Records a newly installed game version.
    /// </summary>
    public void SetCurrentVersion(Version version)
    {
        File.WriteAllText(Settings.GetInstalledVersionPath(), version.ToString());
        CurrentVersion = version;
    }

    /// <summary>
    /// True when a step replaced launcher files, so the launcher must restart; the data is what
    /// the restart needs, such as a safe-mode definition.
    /// </summary>
    public bool IsDirty(out List<string> replacedFiles, out List<object> dirtyData)
    {
        replacedFiles = new List<string>(this.replacedFiles);
        dirtyData = new List<object>(this.dirtyData);
        return replacedFiles.Count > 0;
    }

    public void AddReplacedFile(string relativePath)
    {
        replacedFiles.Add(relativePath);
    }

    public void AddDirtyData(object data)
    {
        dirtyData.Add(data);
    }

    public void SetTotalBytes(long bytes)
    {
        totalBytes = bytes;
    }

    public void ReportProgress(string message, long bytes)
    {
        status = message;
        long current = Interlocked.Add(ref currentBytes, bytes);
        ProgressChanged?.Invoke(new ProgressInfo { TotalSteps = totalBytes, CurrentSteps = current, StatusMessage = message });
    }

    public void ReportProgress(string message)
    {
        ReportProgress(message, 0);
    }

    /// <summary>
    /// A download's progress: its length first, then each chunk; a failed attempt takes its
    /// chunks back before the next attempt reports the length again. The length is already in the
    /// total, so only the chunks count.
    /// </summary>
    public void ReportProgress(long bytes)
    {
        if (downloadLeft <= 0 && bytes > 0)
        {
            downloadLeft = bytes;
            return;
        }

        downloadLeft = bytes > 0 ? downloadLeft - bytes : 0;
        ReportProgress(status, bytes);
    }

    public void ReportAddedFileProgress(string message, long bytes)
    {
        ReportProgress(message, bytes);
    }

    public Logger WVVVWVVWWWVVVVWWVVWWWVVVWWWWWWWWVVVWWVVVWWVVWVV
    {
        get { return Logger; }
    }

    public FileSystem WWVWWVWWVVWVWWVVWVVVWWWVVWVVVWVVWVVWVVWVWVVWVVW
    {
        get { return FileSystem; }
    }

    public LauncherSettings VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV
    {
        get { return Settings; }
    }

    public IDownloader WWWVWWWWWWWVVWVWWVWWWWVWVVVVWWWVWVVVVWVVWVVWWVW
    {
        get { return Downloader; }
    }

    public PatchIndex WWVWWVWWVVVWWWWVVVVVVWVWWVVWVVVVWWWWVWWWWVWVWVW
    {
        get { return PatchesIndex; }
    }

    public Version WVVWVWVVWWVWWVWVVVVVVWVWVVVVWWWVWVWVVWVVVWWWWVW
    {
        get { return CurrentVersion; }
    }

    public List<PatchDefinition> WVWWVVVVVVWWWVVWVWVWVWWWVWVVWWVVWWWVVWWVVVWWVWW
    {
        get { return PatchDefinitions; }
    }

    public LocalizedMessages VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV
    {
        get { return LocalizedMessages; }
    }

    public LocalizedMessages WVVWWWWWWVWVVWWVWVVVWVVWWWWWWWWWVWWVWWWWVVWVWVW()
    {
        return GetLocalizedMessages();
    }

    public JsonSerializer WVVVVVWWWWVVVVVVWVVVWVWWWWWWWVVVVVVWVVWVWWWVWVW
    {
        get { return new JsonSerializer(); }
    }

    public void WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(string message)
    {
        ReportProgress(message);
    }

    public void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(string message, long bytes)
    {
        ReportProgress(message, bytes);
    }

    public void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(long bytes)
    {
        ReportProgress(bytes);
    }

    public void WVWWVWWVWWVVWVVVVVVVWWWVVWWWVWWVVWVWVVWVVVVWWWV(string message, long bytes)
    {
        ReportAddedFileProgress(message, bytes);
    }

    public void WVVWWVWVWVWWVWVVWVVVVWVVVVVWWWVWVVWWVVVWVWVWWVW(long bytes)
    {
        SetTotalBytes(bytes);
    }

    public void Stop()
    {
        VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV = true;
        dt.Cancel();
    }

    private IWebProxy GetWebProxy()
    {
        return ds;
    }

    private DownloadMetrics GetProgress()
    {
        return DownloadMetrics;
    }

    private void PrepareEntries(List<UpdatingEntry> entries, UpdateCallbacks callbacks, int attempt)
    {
        HandleEmptyEntries(entries, callbacks, attempt);
    }

    private void DownloadAll(DownloadState downloadState)
    {
        StartDispatchers(downloadState);
    }

    private void RetryUpdate(List<UpdatingEntry> entries, Action<UpdatingEntry, int> onStartUpdate, Action<long> onUpdateProgress, Action<UpdatingEntry, int> onUpdateCompleted, int attempt)
    {
        RunUpdate(entries, onStartUpdate, onUpdateProgress, onUpdateCompleted, attempt);
    }

    private void CreateEmptyFile(UpdatingEntry entry)
    {
        FilePath file = FileSystem.CombinePaths(entry.DestinationFolder, entry.File.RelativePath);
        FileSystem.CreateDirectory(FileSystem.GetDirectory(file));
        FileSystem.WriteAllBytes(file, new byte[0]);
    }

    /// <summary>
    /// A worker: takes files from the queue until it is empty or the download stops, reads each
    /// into a buffer of its size and saves it under its destination folder.
    /// </summary>
    private void DownloadWorker(object state)
    {
        DownloadState downloadState = (DownloadState)state;
        UpdatingEntry entry;
        while (!VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV && downloadState.GetQueue().TryTake(out entry))
        {
            downloadState.GetCallbacks().OnStartUpdate?.Invoke(entry, downloadState.GetAttempt());
            try
            {
                byte[] buffer = new byte[entry.Size];
                long read = DownloadStream(new WorkerContext(downloadState, buffer), entry);
                if (read < 0)
                {
                    downloadState.Failures.Add(entry);
                    continue;
                }

                FilePath file = FileSystem.CombinePaths(entry.DestinationFolder, entry.File.RelativePath);
                FileSystem.CreateDirectory(FileSystem.GetDirectory(file));
                FileSystem.WriteAllBytes(file, buffer);
                downloadState.GetCallbacks().OnUpdateCompleted?.Invoke(entry, downloadState.GetAttempt());
            }
            catch (Exception e)
            {
                Logger.LogException(e, "Download of " + entry.File.RelativePath + " failed.");
                downloadState.Failures.Add(entry);
            }
        }
    }

    public LauncherSettings Paths
    {
        get { return Settings; }
    }

    public Logger Status
    {
        get { return Logger; }
    }

    public void LogDebug(string message)
    {
        Logger.LogDebug(message);
    }

    public LocalizedMessages GetLogMessages()
    {
        return LocalizedMessages;
    }

    /// <summary>
    /// The installed game's build definition, from its local file.
    /// </summary>
    public BuildDefinition GetLocalDefinition()
    {
        return new JsonSerializer().Deserialize<BuildDefinition>(File.ReadAllText(Settings.GetLocalBuildDefinitionPath()));
    }

    public BuildDefinitionEntry[] GetFileEntries(BuildDefinition definition)
    {
        return definition.Entries;
    }

    public FileSystem Files
    {
        get { return FileSystem; }
    }
}
