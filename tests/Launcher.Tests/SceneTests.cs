using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Core.Configuration;
using Launcher.Launcher.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The launcher's scenes run as the example host runs them, against the update-server stand-in
/// serving a copy of example/remote, on a copy of example/install.
/// </summary>
public sealed class SceneTests : IDisposable
{
    /// <summary>
    /// Found once per run by walking up from the test output folder.
    /// </summary>
    private static readonly string ExampleFolder = FindExampleFolder();

    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own folder and files.
    /// </summary>
    private readonly string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    private readonly string root;

    private readonly string remote;

    private readonly RemoteServer server;

    public SceneTests()
    {
        root = Path.Combine(home, "BravoZo");
        remote = Path.Combine(home, "remote");
        IOHelper.CopyDirectory(Path.Combine(ExampleFolder, "install"), root);
        IOHelper.CopyDirectory(Path.Combine(ExampleFolder, "remote"), remote);
        // Paths built from HOME then resolve inside this test's folder.
        Environment.SetEnvironmentVariable("HOME", home);
        Application.dataPath = Path.Combine(root, "Launcher_Data", "Resources", "Data");
        // These are static and shared by all tests, so they are reset here. A requested scene of
        // -1 means no request, which the stop condition tests with >= 0.
        Application.quitRequested = false;
        SceneManager.requestedScene = -1;
        server = new RemoteServer(remote);
    }

    public void Dispose()
    {
        server.Dispose();
    }

    private static string FindExampleFolder()
    {
        string folder = AppContext.BaseDirectory;
        // The example folder must sit above the output folder. Otherwise GetDirectoryName
        // eventually returns null and Path.Combine throws.
        while (!Directory.Exists(Path.Combine(folder, "example", "remote")))
        {
            folder = Path.GetDirectoryName(folder);
        }

        return Path.Combine(folder, "example");
    }

    private LauncherData RunStartScene(string remoteUrl, Func<LauncherData, bool> done = null)
    {
        SceneHost scene = new SceneHost();
        LauncherData data = Scenes.BuildStartScene(scene, remoteUrl);
        // Frames run until a quit, a scene request, or the optional done condition.
        Program.Run(scene, data, () => Application.quitRequested || SceneManager.requestedScene >= 0 || (done != null && done(data)), 30f);
        return data;
    }

    private static bool WaitFor(Func<bool> condition)
    {
        // Polls up to 600 times at 50 ms, about 30 seconds. The final call decides the result, so
        // a condition met during the last wait still counts.
        for (int i = 0; i < 600 && !condition(); i++)
        {
            Thread.Sleep(50);
        }

        return condition();
    }

    [Fact]
    public void StartSceneReplacesAChangedLauncherFileAndRestarts()
    {
        LauncherData data = RunStartScene(server.Url);

        Assert.True(Application.quitRequested);
        Assert.Equal(-1, SceneManager.requestedScene);
        Assert.Equal(File.ReadAllText(Path.Combine(remote, "launcher", "files", "Launcher.sh")), File.ReadAllText(Path.Combine(root, "Launcher.sh")));
        Assert.Equal("The launcher has been updated and restarts now.", data.Logs.text);
        // The replaced script must keep its executable bit, or the restart could not run it.
        Assert.True(File.GetUnixFileMode(Path.Combine(root, "Launcher.sh")).HasFlag(UnixFileMode.UserExecute));
        Assert.Contains("The files Launcher.sh have been replaced.", File.ReadAllText(Path.Combine(root, "Logs", "launcher.log")));
    }

    [Fact]
    public void StartSceneWithNothingToUpdateAsksForTheNextScene()
    {
        // Makes the local Launcher.sh match the remote one, so the launcher check finds nothing to
        // replace and the scene moves on to scene 1.
        File.Copy(Path.Combine(remote, "launcher", "files", "Launcher.sh"), Path.Combine(root, "Launcher.sh"), true);
        RunStartScene(server.Url);

        Assert.Equal(1, SceneManager.requestedScene);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void UnreachableServerEndsInUpdateFailed()
    {
        // A failure neither quits nor requests a scene, so the run is stopped by the message
        // appearing.
        LauncherData data = RunStartScene("http://127.0.0.1:1/", shown => shown.Logs.text == "Update failed.");

        Assert.Equal("Update failed.", data.Logs.text);
        Assert.Equal(-1, SceneManager.requestedScene);
        // Polled because the failure line may reach the log after the run stops.
        Assert.True(WaitFor(() => File.ReadAllText(Path.Combine(root, "Logs", "launcher.log")).Contains("process FAILED!")));
    }

    [Fact]
    public void RemoteSafeModeDefinitionRestartsIntoItsExecutable()
    {
        File.WriteAllText(Path.Combine(remote, "launcher", "safemode.json"), "{\"ArchiveName\":\"safe.zip\",\"ExecutableToRun\":\"Repair.sh\"}");
        string repair = Path.Combine(root, "Repair.sh");
        File.WriteAllText(repair, "#!/bin/sh\ntouch \"$(dirname \"$0\")/repair-started\"\n");
        RunStartScene(server.Url);

        Assert.True(Application.quitRequested);
        // The script runs as a separate process, so its marker file can appear only after the run
        // ends.
        Assert.True(WaitFor(() => File.Exists(Path.Combine(root, "repair-started"))));
    }

    [Fact]
    public void DispatcherRunsQueuedActionsOnUpdate()
    {
        SceneHost scene = new SceneHost();
        LauncherData data = Scenes.AddLauncherData(scene, server.Url);
        string order = "";
        // Neither Invoke nor Post runs the action on the calling worker. Both wait in the queue
        // until a frame on this thread runs them in the order they were queued.
        Task.Run(() =>
        {
            data.Dispatcher.Invoke(() => order += "a");
            data.Dispatcher.Post(() => order += "b");
        }).Wait();

        Assert.Equal("", order);
        scene.Frame(0.02f);
        Assert.Equal("ab", order);
    }

    [Fact]
    public void ElapsedTimeCountsSeconds()
    {
        SceneHost scene = new SceneHost();
        LauncherData data = Scenes.AddLauncherData(scene, server.Url);
        int refreshes = 0;
        data.Schedule(() => refreshes++);

        Assert.True(WaitFor(() =>
        {
            scene.Frame(0.05f);
            return refreshes >= 3;
        }));
        // The scheduled action ran once per elapsed second, so after 3 refreshes the text reads
        // "00:03".
        Assert.Equal("00:" + refreshes.ToString("00"), data.ElapsedTime.text);
    }

    private void UseRemoteLauncher()
    {
        File.Copy(Path.Combine(remote, "launcher", "files", "Launcher.sh"), Path.Combine(root, "Launcher.sh"), true);
    }

    /// <summary>
    /// Adds a file to the remote patch, with the archive's new hash in its definition.
    /// </summary>
    private void AddToPatch(string relativePath, string text)
    {
        // The old hash is taken before the archive changes, so it can be found and replaced in the
        // definition.
        string archive = Path.Combine(remote, "patches", "1.0.0_1.1.0.zip");
        string definition = Path.Combine(remote, "patches", "1.0.0_1.1.0.json");
        string hash = Hashing.GetFileHash(archive, new LocalFileSystem());
        using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Update))
        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(relativePath).Open()))
        {
            writer.Write(text);
        }

        // Inserted at the head of Entries with a trailing comma, so the definition must already
        // have at least one entry after it. Size is the character count, which equals the byte
        // count only for ASCII text.
        string entry = "{ \"Operation\": 0, \"RelativePath\": \"" + relativePath + "\", \"Attributes\": 128, \"LastWriting\": \"2024-05-01 12:00:00Z\", \"Size\": " + text.Length + " },";
        // Replace changes every occurrence of the old hash in the definition text.
        File.WriteAllText(definition, File.ReadAllText(definition).Replace(hash, Hashing.GetFileHash(archive, new LocalFileSystem())).Replace("\"Entries\": [", "\"Entries\": [" + entry));
    }

    [Fact]
    public void StartScenePatchesTheGameToTheNextVersion()
    {
        UseRemoteLauncher();
        AddToPatch("levels/extra/l1.txt", "Level one.\n");
        RunStartScene(server.Url);

        Assert.Equal(1, SceneManager.requestedScene);
        Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(root, "version.txt")));
        string game = Path.Combine(root, "Game");
        Assert.Equal(new[] { "added.txt", "data.bin", "readme.txt" }, Directory.GetFiles(game).Select(Path.GetFileName).OrderBy(name => name));
        Assert.Equal("New in 1.1.0.\n", File.ReadAllText(Path.Combine(game, "added.txt")));
        Assert.Equal("Level one.\n", File.ReadAllText(Path.Combine(game, "levels", "extra", "l1.txt")));
        string data = File.ReadAllText(Path.Combine(game, "data.bin"));
        // 657 characters is the patched data.bin, the same 657 the download-size test adds.
        Assert.Equal(657, data.Length);
        Assert.Contains("level 020: hard\n", data);
        Assert.EndsWith("level 039: easy\nlevel 040: bonus\n", data);
        Assert.True(File.GetAttributes(Path.Combine(game, "readme.txt")).HasFlag(FileAttributes.ReadOnly));
        // The LastWriting from the definition is applied to the patched file.
        Assert.Equal(new DateTime(2024, 5, 1, 12, 0, 0), File.GetLastWriteTimeUtc(Path.Combine(game, "readme.txt")));
        Assert.False(Directory.Exists(Path.Combine(root, "Temp", "Patches")));
    }

    [Fact]
    public void PatchArchiveWithAnotherHashIsDownloadedAgainThenRefused()
    {
        string definition = Path.Combine(remote, "patches", "1.0.0_1.1.0.json");
        // Putting a leading "0" on the expected hash means the downloaded archive can never match
        // it.
        File.WriteAllText(definition, File.ReadAllText(definition).Replace("\"Hash\": \"", "\"Hash\": \"0"));
        UpdatingContext context = new UpdatingContext(new LauncherSettings { RemoteUrl = server.Url, RootPath = root, PatchDownloadAttempts = 2 });
        context.Initialize();
        ProgressInfo last = null;
        context.ProgressChanged += progress => last = progress;

        Assert.Throws<PatchArchiveValidationException>(() => new VVWWWVWVWWVWVVWVWVWVWVVVWWVVVVVWWVWVWWWWWVWWVWW(context).Update());
        long archive = new FileInfo(Path.Combine(remote, "patches", "1.0.0_1.1.0.zip")).Length;
        // Each of the 2 attempts downloads the whole archive, so progress ends at twice its
        // length. A 1,000-byte archive would end at 2,000.
        Assert.Equal(2 * archive, last.CurrentSteps);
        // The refused archive is deleted and the installed version stays as it was.
        Assert.False(File.Exists(Path.Combine(root, "Temp", "Patches", "1.0.0_1.1.0.zip")));
        Assert.Equal("1.0.0", File.ReadAllText(Path.Combine(root, "version.txt")));
    }

    [Fact]
    public void BackgroundCheckFindsALauncherUpdateAndAsksForARestart()
    {
        SceneHost scene = new SceneHost();
        Launcher.Launcher.Scripts.BackgroundLauncherUpdater updater = Scenes.BuildMainScene(scene, server.Url);
        bool restartNeeded = false;
        updater.onUpdateRestartNeeded.AddListener(() => restartNeeded = true);
        Program.Run(scene, updater.Data, () => restartNeeded, 30f);

        Assert.True(restartNeeded);
        Assert.Equal("Pending update!", updater.Data.Dialog.Title.text);
        Assert.True(updater.Data.Dialog.gameObject.activeSelf);
        Assert.Equal(File.ReadAllText(Path.Combine(remote, "launcher", "files", "Launcher.sh")), File.ReadAllText(Path.Combine(root, "Launcher.sh")));
    }

    [Fact]
    public void BackgroundCheckWithTheServerDownSaysSoAndChecksAgain()
    {
        SceneHost scene = new SceneHost();
        Launcher.Launcher.Scripts.BackgroundLauncherUpdater updater = Scenes.BuildMainScene(scene, "http://127.0.0.1:1/");
        // A short idle time brings on the second check soon enough to finish within the run limit.
        updater.idleTimeBeforeUpdateCheck = 0.5f;
        string log = Path.Combine(root, "Logs", "launcher.log");
        // Counts the check starts in the log, or 0 until the log exists.
        Func<int> checks = () => File.Exists(log) ? File.ReadAllLines(log).Count(line => line.Contains("process STARTED!")) : 0;
        Program.Run(scene, updater.Data, () => checks() >= 2 && updater.Data.Dialog.gameObject.activeSelf, 30f);

        Assert.True(checks() >= 2);
        Assert.Equal("The update servers are not available.", updater.Data.Dialog.Title.text);
    }

    private UpdatingContext InitializedContext()
    {
        UpdatingContext context = new UpdatingContext(new LauncherSettings { RemoteUrl = server.Url, RootPath = root });
        context.Initialize();
        return context;
    }

    [Fact]
    public void BackgroundPatcherCopyAnswersAndAppliesThePatch()
    {
        BackgroundLauncherUpdater patcher = new BackgroundLauncherUpdater(InitializedContext());
        Assert.True(patcher.IsUpdateAvailable());
        patcher.Update();

        Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(root, "version.txt")));
        Assert.Equal("New in 1.1.0.\n", File.ReadAllText(Path.Combine(root, "Game", "added.txt")));
        Assert.EndsWith("level 040: bonus\n", File.ReadAllText(Path.Combine(root, "Game", "data.bin")));
        Assert.False(File.Exists(Path.Combine(root, "Game", "old.txt")));
        Assert.False(new BackgroundLauncherUpdater(InitializedContext()).IsUpdateAvailable());
    }

    [Fact]
    public void AGameFileItsDeltaDoesNotFitFailsThePatchAndIsKept()
    {
        string dataFile = Path.Combine(root, "Game", "data.bin");
        // A file this short cannot take the delta. All three updaters must throw and leave both
        // the file and the version as they were.
        File.WriteAllText(dataFile, "short\n");
        GameUpdater updater = LoadGameUpdater();

        Assert.ThrowsAny<Exception>(() => new VVWWWVWVWWVWVVWVWVWVWVVVWWVVVVVWWVWVWWWWWVWWVWW(InitializedContext()).Update());
        Assert.ThrowsAny<Exception>(() => new BackgroundLauncherUpdater(InitializedContext()).Update());
        Assert.ThrowsAny<Exception>(() => updater.Update());
        Assert.Equal("short\n", File.ReadAllText(dataFile));
        Assert.Equal("1.0.0", File.ReadAllText(Path.Combine(root, "version.txt")));
    }

    /// <summary>
    /// Points the settings at this test's folder and initializes the context before each update.
    /// </summary>
    private sealed class GameUpdater : Launcher.LauncherUpdater
    {
        public string Root;

        protected override void OverrideSettings(LauncherSettings settings)
        {
            settings.RootPath = Root;
        }

        protected override void PrepareUpdate()
        {
            Context.Initialize();
        }
    }

    private GameUpdater LoadGameUpdater()
    {
        SceneHost scene = new SceneHost();
        LauncherData data = Scenes.AddLauncherData(scene, server.Url);
        GameUpdater updater = data.gameObject.AddComponent<GameUpdater>();
        updater.Data = data;
        updater.Root = root;
        scene.Load();
        return updater;
    }

    [Fact]
    public void LauncherUpdaterCopyAppliesThePatch()
    {
        GameUpdater updater = LoadGameUpdater();
        updater.Update();

        Assert.Equal("New in 1.1.0.\n", File.ReadAllText(Path.Combine(root, "Game", "added.txt")));
        Assert.EndsWith("level 040: bonus\n", File.ReadAllText(Path.Combine(root, "Game", "data.bin")));
        Assert.False(File.Exists(Path.Combine(root, "Game", "old.txt")));
        Assert.True(File.GetAttributes(Path.Combine(root, "Game", "readme.txt")).HasFlag(FileAttributes.ReadOnly));
    }

    [Fact]
    public void PatcherCopyAnswersThePatchSize()
    {
        UpdatingContext context = InitializedContext();
        string definition = File.ReadAllText(Path.Combine(remote, "patches", "1.0.0_1.1.0.json"));
        long archive = new FileInfo(Path.Combine(remote, "patches", "1.0.0_1.1.0.zip")).Length;

        // The expected size is the archive length plus 14 + 0 + 657 + 21 = 692 bytes.
        Assert.Equal(archive + 14 + 0 + 657 + 21, new TP_VirtualLauncher.Launcher.Patcher(context).ComputeDownloadSize());
        // The definition's TotalSize counts only the archive, so the computed size is larger than
        // it.
        Assert.Contains("\"TotalSize\": " + archive, definition);
    }
}
