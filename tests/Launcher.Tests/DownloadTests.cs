using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CalviTor.Patch.Launcher.IO.Advanced.Http;
using Launcher.Core;
using Xunit;

public sealed class DownloadTests : IDisposable
{
    private readonly string remote = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    private readonly string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    private readonly byte[] big = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();

    private readonly RemoteServer server;

    /// <summary>
    /// xUnit builds a new instance for every test, so handlers added to DownloadCompleted do not
    /// carry over between tests.
    /// </summary>
    private readonly Updater updater = new Updater(new LocalFileSystem());

    public DownloadTests()
    {
        Directory.CreateDirectory(remote);
        File.WriteAllBytes(Path.Combine(remote, "big.bin"), big);
        File.WriteAllText(Path.Combine(remote, "small.txt"), "small");
        File.WriteAllText(Path.Combine(remote, "index.json"), "{\"AvailableBuilds\":[\"1.0.0\",\"1.1.0\"]}");
        server = new RemoteServer(remote);
    }

    public void Dispose()
    {
        server.Dispose();
        Directory.Delete(remote, true);
        if (Directory.Exists(local))
        {
            Directory.Delete(local, true);
        }
    }

    [Fact]
    public void DownloadsAFileWithProgress()
    {
        List<long> progress = new List<long>();
        bool completed = false;
        updater.DownloadCompleted += (sender, args) => completed = true;
        updater.Download(server.Url + "big.bin", local, progress.Add);

        Assert.Equal(big, File.ReadAllBytes(Path.Combine(local, "big.bin")));
        // The first report is the total size, 200000. The reports after it are the bytes received
        // and add up to the same total.
        Assert.Equal(big.Length, progress[0]);
        Assert.Equal(big.Length, progress.Skip(1).Sum());
        Assert.True(completed);
    }

    [Fact]
    public void ResumesAPartialFile()
    {
        Directory.CreateDirectory(local);
        File.WriteAllBytes(Path.Combine(local, "big.bin"), big.Take(50000).ToArray());
        List<long> progress = new List<long>();
        updater.Download(server.Url + "big.bin", local, progress.Add);

        Assert.Equal(big, File.ReadAllBytes(Path.Combine(local, "big.bin")));
        // With 50000 bytes already present, the first report is the 150000 still to fetch.
        Assert.Equal(big.Length - 50000, progress[0]);
    }

    [Fact]
    public void CancelStopsTheDownloadAndALaterOneStillRuns()
    {
        bool completed = false;
        updater.DownloadCompleted += (sender, args) => completed = true;
        // The download is cancelled from its first progress report, which leaves a shorter file
        // and no completion event. A later Download on the same updater must still finish the
        // whole file.
        updater.Download(server.Url + "big.bin", local, bytes => updater.Cancel());
        Assert.False(completed);
        Assert.True(new FileInfo(Path.Combine(local, "big.bin")).Length < big.Length);

        updater.Download(server.Url + "big.bin", local);
        Assert.True(completed);
        Assert.Equal(big, File.ReadAllBytes(Path.Combine(local, "big.bin")));
    }

    [Fact]
    public void DownloadsAListWithCallbacks()
    {
        List<string> calls = new List<string>();
        List<DownloadEntry> entries = new List<DownloadEntry>
        {
            new DownloadEntry { RemoteUrl = server.Url + "small.txt", DestinationFolder = local },
            new DownloadEntry { RemoteUrl = server.Url + "big.bin", DestinationFolder = Path.Combine(local, "sub") }
        };
        // The calls must come in list order, with each entry done before the next starts. The
        // "sub" folder gets created on the way.
        updater.Download(entries, (entry, attempt) => calls.Add("start " + entry.RemoteUrl), null, (entry, attempt) => calls.Add("done " + entry.RemoteUrl));

        Assert.Equal(new[] { "start " + entries[0].RemoteUrl, "done " + entries[0].RemoteUrl, "start " + entries[1].RemoteUrl, "done " + entries[1].RemoteUrl }, calls);
        Assert.Equal("small", File.ReadAllText(Path.Combine(local, "small.txt")));
        Assert.Equal(big, File.ReadAllBytes(Path.Combine(local, "sub", "big.bin")));
    }

    [Fact]
    public void FetchesAStringAndADefinition()
    {
        DownloadEntry entry = new DownloadEntry { RemoteUrl = server.Url + "index.json" };
        Assert.StartsWith("{\"AvailableBuilds\"", updater.DownloadString(entry));

        BuildsIndex index = updater.DownloadAndDeserialize<BuildsIndex>(entry, new JsonSerializer());
        Assert.Equal("1.1.0", index.GetLast().ToString());
        Assert.Throws<WebException>(() => updater.DownloadString(new DownloadEntry { RemoteUrl = server.Url + "missing.json" }));
    }

    [Fact]
    public void EveryWholeFileFormSavesTheWholeFile()
    {
        // Each form saves into its own numbered folder, so one form's file cannot make another
        // pass.
        Action<string, string, Action<long>>[] forms = { updater.InstallUpdate, updater.CheckLastWriting, updater.DownloadToFile, updater.FetchFile, updater.VerifyLocalPath, updater.RetrieveFile };
        for (int i = 0; i < forms.Length; i++)
        {
            string folder = Path.Combine(local, i.ToString());
            forms[i](server.Url + "big.bin", folder, null);
            Assert.Equal(big, File.ReadAllBytes(Path.Combine(folder, "big.bin")));
        }
    }

    [Fact]
    public void AMissingFileFailsAfterItsRetries()
    {
        WebException error = Assert.Throws<WebException>(() => updater.Download(server.Url + "missing.bin", local));
        // The failure reason sits on the inner exception.
        Assert.Contains("All retries have been tried", error.InnerException.Message);
    }

    [Fact]
    public void JobQueueCoversEachFileOnceFromByteZero()
    {
        DownloadFile first = new DownloadFile(new BuildDefinitionEntry { Size = 1000 });
        DownloadFile second = new DownloadFile(new BuildDefinitionEntry { Size = 3 });
        // MinimumChunkSize 1 lets the 1000-byte file split into several jobs.
        DownloadJobQueue queue = DownloadJobQueue.SplitIntoJobs(new List<DownloadFile> { first, second }, new DownloadSettings { MinimumChunkSize = 1 });

        List<JobEvent> taken = new List<JobEvent>();
        while (!queue.IsEmpty)
        {
            Assert.True(queue.TryGetJob(out JobEvent taking));
            taken.Add(taking);
        }

        foreach (DownloadFile file in new[] { first, second })
        {
            List<JobEvent> jobs = taken.Where(e => e.Job.File == file).ToList();
            long next = 0;
            foreach (JobEvent e in jobs)
            {
                Assert.Equal(next, e.Job.Start);
                // End is inclusive, so the next job starts at End + 1. For the 3-byte file the
                // jobs cover bytes 0 to 2 and next ends at 3, its Size.
                next = e.Job.End + 1;
            }

            Assert.Equal(file.Info.Size, next);
            Assert.True(jobs.First().IsNewData);
            Assert.All(jobs.Skip(1), e => Assert.False(e.IsNewData));
            Assert.True(jobs.Last().Done);
            Assert.All(jobs.Take(jobs.Count - 1), e => Assert.False(e.Done));
        }
    }

    private delegate bool TakeJob(DownloadJobQueue queue, out JobEvent e);

    [Fact]
    public void EveryAddAndTakeFormReportsOnlyTheLastJobOfAFileDone()
    {
        DownloadFile file = new DownloadFile(new BuildDefinitionEntry { Size = 2 });
        Action<DownloadJobQueue, DownloadJob>[] adds = { (q, j) => q.AddJob(j), (q, j) => q.EnqueueJob(j), (q, j) => q.QueueJob(j) };
        TakeJob[] takes = { (DownloadJobQueue q, out JobEvent e) => q.TryTakeJob(out e), (DownloadJobQueue q, out JobEvent e) => q.TryTakeNextJob(out e) };
        foreach (Action<DownloadJobQueue, DownloadJob> add in adds)
        {
            foreach (TakeJob take in takes)
            {
                DownloadJobQueue queue = new DownloadJobQueue();
                add(queue, new DownloadJob(0, 0, file));
                add(queue, new DownloadJob(1, 1, file));
                // These take forms return false while they hand out a job and true once the queue
                // is empty, the reverse of TryGetJob above.
                Assert.False(take(queue, out JobEvent first));
                Assert.False(take(queue, out JobEvent last));
                Assert.False(first.Done);
                // Only the job ending at byte 1, the last of the 2-byte file, reports Done.
                Assert.True(last.Done);
                Assert.True(take(queue, out _));
            }

            DownloadJobQueue read = new DownloadJobQueue();
            add(read, new DownloadJob(0, 0, file));
            add(read, new DownloadJob(1, 1, file));
            Assert.False(read.TryReadJob(out JobEvent firstRead));
            Assert.False(firstRead.Done);
        }
    }

    [Fact]
    public void RemoteFileCheckTellsServedFromMissing()
    {
        HttpHelper helper = new HttpHelper();
        Assert.True(helper.CheckIfRemoteFileExists(server.Url + "small.txt", out Exception error));
        Assert.Null(error);
        Assert.False(helper.CheckIfRemoteFileExists(server.Url + "missing.txt", out error));
        // Port 1 on loopback is not served, so the check fails and has to report an error.
        Assert.False(helper.CheckIfRemoteFileExists("http://127.0.0.1:1/none", out error));
        Assert.NotNull(error);
    }

    private UpdatingContext NewContext()
    {
        return new UpdatingContext(new Launcher.Core.Configuration.LauncherSettings { RemoteUrl = server.Url, RootPath = local });
    }

    [Fact]
    public void ChunkedLauncherUpdaterCopyDownloadsTwoFiles()
    {
        // With chunks of at most 70000, the 200000-byte file needs at least 3 of them.
        LauncherUpdater downloader = new LauncherUpdater(NewContext(), new DownloadSettings { MaximumChunkSize = 70000 });
        List<DownloadJob> files = new List<DownloadJob>
        {
            new DownloadJob(server.Url + "big.bin", null, null, Path.Combine(local, "a", "big.bin"), new BuildDefinitionEntry { Size = big.Length }),
            new DownloadJob(server.Url + "small.txt", null, null, Path.Combine(local, "small.txt"), new BuildDefinitionEntry { Size = 5 })
        };
        List<string> done = new List<string>();
        // The list is locked in case completions arrive from more than one thread.
        downloader.DownloadFiles(files, null, null, (file, attempt) => { lock (done) { done.Add(file.Path); } }, 0);

        Assert.Equal(big, File.ReadAllBytes(files[0].Path));
        Assert.Equal("small", File.ReadAllText(files[1].Path));
        Assert.Equal(2, done.Count);
    }

    [Fact]
    public void BackgroundUpdaterDownloaderCopyDownloadsTwoFiles()
    {
        BackgroundLauncherUpdater downloader = new BackgroundLauncherUpdater(NewContext());
        long received = 0;
        downloader.DownloadAndInstallLauncherUpdater(server.Url + "big.bin", local, bytes => System.Threading.Interlocked.Add(ref received, bytes));
        downloader.DownloadAndInstallLauncherUpdater(server.Url + "small.txt", local);

        Assert.Equal(big, File.ReadAllBytes(Path.Combine(local, "big.bin")));
        Assert.Equal("small", File.ReadAllText(Path.Combine(local, "small.txt")));
        Assert.Equal(big.Length, received);
    }

    [Fact]
    public void WholeFileDownloaderCopyDownloadsTwoFiles()
    {
        WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV downloader = new WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV(NewContext(), new DownloadSettings());
        List<DownloadJob> files = new List<DownloadJob>
        {
            new DownloadJob(server.Url + "big.bin", null, null, Path.Combine(local, "a", "big.bin"), new BuildDefinitionEntry { Size = big.Length }),
            new DownloadJob(server.Url + "small.txt", null, null, Path.Combine(local, "small.txt"), new BuildDefinitionEntry { Size = 5 })
        };
        long received = 0;
        downloader.VVVWWVVVVVVVVWVVVWVVVWWWWWWVWWWWWVVVWVWVVVVVVVV(files, null, bytes => System.Threading.Interlocked.Add(ref received, bytes), null, 0);

        Assert.Equal(big, File.ReadAllBytes(files[0].Path));
        Assert.Equal("small", File.ReadAllText(files[1].Path));
        // Progress adds up over both files: 200000 + 5.
        Assert.Equal(big.Length + 5, received);
    }

    [Fact]
    public void DownloaderCopiesReportNoCompletionForAMissingFile()
    {
        string missing = Path.Combine(local, "missing.txt");
        List<DownloadJob> files = new List<DownloadJob>
        {
            new DownloadJob(server.Url + "small.txt", null, null, Path.Combine(local, "small.txt"), new BuildDefinitionEntry { Size = 5 }),
            new DownloadJob(server.Url + "missing.txt", null, null, missing, new BuildDefinitionEntry { Size = 5 })
        };
        List<string> completed = new List<string>();
        Action<DownloadJob, int> onCompleted = (file, attempt) => { lock (completed) { completed.Add(file.Path); } };
        // RetryDelay 0 keeps the retries on the missing file from slowing the test.
        WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV downloader = new WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV(NewContext(), new DownloadSettings { RetryDelay = 0 });

        Assert.Throws<WebException>(() => downloader.VVVWWVVVVVVVVWVVVWVVVWWWWWWVWWWWWVVVWVWVVVVVVVV(files, null, null, onCompleted, 0));
        // This downloader is expected to return without throwing for the missing file, but it
        // still must not report it complete.
        new BackgroundLauncherUpdater(NewContext()).Download(files.GetRange(1, 1), null, null, onCompleted);
        Assert.Throws<WebException>(() => new LauncherUpdater(NewContext(), new DownloadSettings { RetryDelay = 0 }).DownloadFiles(files.GetRange(1, 1), null, null, onCompleted, 0));
        Assert.DoesNotContain(missing, completed);
    }

    [Fact]
    public void WholeFileDownloaderCopyDownloadsOneUrlIntoAFolder()
    {
        WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV downloader = new WWVWVWVVVWWWWVVWVWVWWWVWVWWWVVWWVVWWWVWVWVVVWWV(NewContext(), new DownloadSettings());
        downloader.WVVWWVWWWWVWVVVWVWVWVWWVWWVWWVVVVVWWWWWWVVWWVVV(server.Url + "small.txt", local);

        Assert.Equal("small", File.ReadAllText(Path.Combine(local, "small.txt")));
    }
}
