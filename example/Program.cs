using System;
using System.IO;
using System.Threading;
using Launcher.Launcher.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: starts the update-server stand-in on example/remote, installs example/install
/// into a temporary home, and runs the launcher's scenes the way the engine does, printing what
/// the text widgets show.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Three folders up from the program's own folder.
        string exampleFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", ".."));
        // A new GUID each run gives each run its own home, so no earlier install or log carries
        // over.
        string home = Path.Combine(Path.GetTempPath(), "launcher-example-" + Guid.NewGuid().ToString("N"));
        string root = Path.Combine(home, "BravoZo");
        // HOME points at the temporary home for the rest of the process, before any scene is
        // built.
        Environment.SetEnvironmentVariable("HOME", home);
        // Each run installs from a fresh copy of the same install files.
        IOHelper.CopyDirectory(Path.Combine(exampleFolder, "install"), root);
        Application.dataPath = Path.Combine(root, "Launcher_Data", "Resources", "Data");
        Console.WriteLine("Installed into " + root + ", game version " + File.ReadAllText(Path.Combine(root, "version.txt")));

        using (RemoteServer server = new RemoteServer(Path.Combine(exampleFolder, "remote")))
        {
            // Scene 0 runs at most three times. A quit request counts as a launcher restart, and
            // the loop stops as soon as scene 1 is asked for.
            for (int run = 1; run <= 3 && SceneManager.requestedScene != 1; run++)
            {
                Console.WriteLine("== Scene 0, run " + run);
                // Cleared before each run, or the previous run's quit would end this run at once.
                Application.quitRequested = false;
                SceneHost scene = new SceneHost();
                LauncherData data = Scenes.BuildStartScene(scene, server.Url);
                // Done when the launcher asks to quit or asks for any scene, or after 60 seconds
                // at most.
                Run(scene, data, () => Application.quitRequested || SceneManager.requestedScene >= 0, 60f);
                Console.WriteLine(Application.quitRequested ? "Quit asked: the launcher restarts." : "Scene " + SceneManager.requestedScene + " asked.");
            }

            if (SceneManager.requestedScene == 1)
            {
                Console.WriteLine("== Scene 1");
                SceneHost scene = new SceneHost();
                Launcher.Launcher.Scripts.BackgroundLauncherUpdater updater = Scenes.BuildMainScene(scene, server.Url);
                updater.onUpdateRestartNeeded.AddListener(() => Console.WriteLine("A launcher update is pending: " + updater.Data.Dialog.Title.text));
                // Scene 1 ends only on a quit request, so it otherwise runs for its full 3
                // seconds.
                Run(scene, updater.Data, () => Application.quitRequested, 3f);
            }
        }

        // Read again after the scenes, to show what the run changed.
        Console.WriteLine("Installed game version: " + File.ReadAllText(Path.Combine(root, "version.txt")));
        Console.WriteLine("== Launcher log");
        Console.WriteLine(File.ReadAllText(Path.Combine(root, "Logs", "launcher.log")));
    }

    /// <summary>
    /// Sends frames until done or the time is up, then unloads the scene.
    /// </summary>
    public static void Run(SceneHost scene, LauncherData data, Func<bool> done, float seconds)
    {
        scene.Load();
        // The format always adds brackets and bars, so the first frame's line never equals this
        // and is always printed.
        string shown = "";
        DateTime last = DateTime.UtcNow;
        DateTime end = last.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
        {
            // Frames come about 20 ms apart. The delta is measured, so a slow frame passes its
            // real length.
            Thread.Sleep(20);
            DateTime now = DateTime.UtcNow;
            scene.Frame((float)(now - last).TotalSeconds);
            last = now;
            string showing = string.Format("[{0}] {1} {2} {3} | {4}", data.ElapsedTime.text, data.ProgressPercentage.text, data.SizeProgress.text, data.DownloadSpeed.text, data.Logs.text);
            if (showing != shown)
            {
                Console.WriteLine(showing);
                shown = showing;
            }
        }

        // Reached both when done and when the time runs out.
        scene.Unload();
    }
}
