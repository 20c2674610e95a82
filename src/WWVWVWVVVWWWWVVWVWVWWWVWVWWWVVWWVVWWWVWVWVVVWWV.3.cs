using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public partial class WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV
{
    private readonly UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

    private readonly DownloadSettings VVWWVWWWVVWWVVWWVVWVVVVVVVWVVVVWVVVWWWWWVWWVVWV;

    private readonly Task[] WVVWVWVWWWWVVWWWWVWVVWWVWVWWWVWWWWVVVWWWWWWVWWV;

    private readonly LauncherUpdater VVVWWVWWWWWWVWVVVWWWWVVVWWVWVWWVWVWWWWVVVWWVVWV;

    private bool VWVVWVVVWVWWVVWVWVWVVWWWWVVWVWVWVWVWWWVVWVWVVVV;

    private bool VVWVWVWWVWVVWWWWVVVWWVWVWWWWWVVWWVWWVWWWVWVWWVV;

    private IWebProxy ds;

    private NetworkCredential dr;

    private DownloadProgress dt = new DownloadProgress();

    private LauncherSettings du;

    private readonly List<RemoteFile> _failedDownload = new List<RemoteFile>();

    public event EventHandler DownloadingFilesCompleted;

    private UpdatingContext WWWVVVVWWVVWWVVVWVWVWWVVVVWVVVVVWWVWVWWVVVVWWVW
    {
        get { return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW; }
    }

    /// <summary>
    /// The same handlers as DownloadingFilesCompleted: adding through either name adds to the one
    /// event.
    /// </summary>
    public event EventHandler DownloadComplete
    {
        add { DownloadingFilesCompleted += value; }
        remove { DownloadingFilesCompleted -= value; }
    }

    public DownloadMetrics DownloadSpeedMeter
    {
        // These are the context's metrics, so the speed shown here and through the context is the
        // same.
        get { return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.DownloadMetrics; }
    }

    public void Cancel()
    {
        WVVWVWWVVWVVVWWWVWWWWVWVVWVVVVVWVWVWWWVVWWVVWWW();
    }

    /// <summary>
    /// These public methods and the private one below all go to one download method.
    /// </summary>
    public void Download(string remoteUrl, string localPath, Action<long> bytesProgress)
    {
        WWWVWVWVWVVVVVVVWWWVVVVVVVVWVVVWVVVVVWVVVVWVVWV(remoteUrl, localPath, bytesProgress);
    }

    public void VWVVWWWVWVVWWVVVVWWVVVVWWVWWVVWWWWVWVWVWVVVVVWV(string remoteUrl, string localPath, Action<long> bytesProgress)
    {
        WWWVWVWVWVVVVVVVWWWVVVVVVVVWVVVWVVVVVWVVVVWVVWV(remoteUrl, localPath, bytesProgress);
    }

    public void DownloadFile(string remoteUrl, string localPath, Action<long> bytesProgress)
    {
        WWWVWVWVWVVVVVVVWWWVVVVVVVVWVVVWVVVVVWVVVVWVVWV(remoteUrl, localPath, bytesProgress);
    }

    private void VWVWVVWVVVVWVWVWVWWVWVWWWVVWWWVVVWVWVWVWVWVVVWW(string downloadUrl, string destination, Action<long> progressCallback)
    {
        WWWVWVWVWVVVVVVVWWWVVVVVVVVWVVVWVVVVVWVVVVWVVWV(downloadUrl, destination, progressCallback);
    }

    private void WWVVWVWVWVVWWWWVWWWVVVWWWWVVWVWVWVVVWWVWWWWWVWV(List<DownloadJob> routines, Action<DownloadJob, int> onProgressChanged, Action<long> onCurrentProgressChanged, Action<DownloadJob, int> onDownloadComplete)
    {
        // Starts at attempt 0.
        VVVWWVVVVVVVVWVVVWVVVWWWWWWVWWWWWVVVWVWVVVVVVVV(routines, onProgressChanged, onCurrentProgressChanged, onDownloadComplete, 0);
    }

    private IWebProxy VWVVVWVVWVWWVVWVVVWWWVVVVVVWWVVWWVWVWVVVVVVVVVW()
    {
        return ds;
    }

    private NetworkCredential VVWVWVWWVWVWWVWWVWVWVWWWVVWVWWWVWWWVVVWWVVWWWVW()
    {
        return dr;
    }

    private IWebProxy GetProxy()
    {
        return ds;
    }

    private NetworkCredential GetCredentials()
    {
        return dr;
    }

    /// <summary>
    /// Empty files need no download: they are created, with their start and completion reported.
    /// </summary>
    private void VWVVWVVVWVVWVWVWWWWVVVVVVVWWWVVWWWVVWWWWVWVWVVV(List<DownloadJob> routines, DownloaderCallbacks callbacks, int currentReTry)
    {
        foreach (DownloadJob entry in routines)
        {
            // Only size-zero entries are handled here; the rest stay in the list for download.
            // Either callback may be null.
            if (entry.Entry.Size == 0L)
            {
                callbacks.OnEntryStarted?.Invoke(entry, currentReTry);
                CreateEmptyFile(entry);
                callbacks.OnEntryCompleted?.Invoke(entry, currentReTry);
            }
        }
    }

    private void WWVWVWVVWVVVVVWWVWWWVVVWWWWVVVWWVWVVWWWWVWVVWVW(List<DownloadJob> routines, DownloaderCallbacks callbacks, int currentReTry)
    {
        VWVVWVVVWVVWVWVWWWWVVVVVVVWWWVVWWWVVWWWWVWVWVVV(routines, callbacks, currentReTry);
    }

    private void WVVWVVVVWWWWWWWWWVVVVVVVVWVVVVVVWVVVVWWVVVVVVWV(DownloadJob state)
    {
        DownloadRemainingFiles(state);
    }

    private void WVVVVWWWVVWVWWVVWVWVWWWVVVWVWWWWWVVWVWWVVWWVWVV(DownloadJob state)
    {
        DownloadRemainingFiles(state);
    }

    private string WVVVWVWVWWVWVWWVVVWWVVVWVWVVWWVWWVWVWWVWWWVVVVV(DownloadJob entry)
    {
        return VVVWWVWWWWWWVWVVVWWWWVVVWWVWVWWVWVWWWWVVVWWVVWV.DownloadString(entry);
    }

    private long GetRemoteFileSize(DownloadContext context, RemoteFile file)
    {
        return DownloadRemoteFile(context, file);
    }

    private long GetRemoteFileLength(DownloadContext context, RemoteFile file)
    {
        return DownloadRemoteFile(context, file);
    }

    /// <summary>
    /// Writes the bytes read into the worker's buffer to the file.
    /// </summary>
    private void ProcessRemoteFile(DownloadContext context, RemoteFile file, long size)
    {
        // The definition path is used as given, not joined with a destination folder.
        FilePath path = FilePath.Create(file.Definition.Path);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.GetDirectory(path));
        // Create truncates an existing file. ReadWrite sharing lets others open the file while it
        // is written.
        using (Stream output = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Open(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
            // Writes only the first size bytes. Size must fit an int, and the buffer must hold
            // that many bytes.
            output.Write(context.GetBuffer(), 0, (int)size);
        }
    }
}
