/*
 * Drives a self-update of the launcher, then hands off to a configured scene. Initialize sets up
 * the shared UpdatingContext: it applies settings overrides, creates the file downloader and
 * registers the launcher's own updater ahead of the patcher updater. After every runner step it
 * checks whether files were replaced; if so, it restarts through UpdateRestartNeeded. The base
 * class's outcome callbacks then choose one path: restart, load SceneToLoad, or, on failure, load
 * it only when LaunchAnywayOnError is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Launcher.Core;
using Launcher.Core.Client;
using Launcher.Core.Updater;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Launcher.Launcher.Scripts
{
    public sealed class LauncherUpdater : LauncherBase
    {
        /// <summary>
        /// Build index handed to SceneManager.LoadScene once updating finishes, is not needed, or
        /// fails with LaunchAnywayOnError set.
        /// </summary>
        public int SceneToLoad;
        private LauncherUpdaterContext _context;

        protected override string UpdateState
        {
            get { return "Launcher updating"; }
        }

        /// <summary>
        /// Stops any running download when this component is disabled, so transfers do not outlive
        /// the launcher scene.
        /// </summary>
        private void OnDisable()
        {
            Context.Downloader.Cancel();
        }

        private void LoadNextScene()
        {
            SceneManager.LoadScene(SceneToLoad);
        }

        private void ShowProgressCompleted()
        {
            Data.ProgressBar.Progress = 1f;
            Data.ProgressPercentage.text = "100%";
        }

        protected override void Initialize(UpdatingContext context)
        {
            // Only DebugMode and PatcherUpdaterSafeMode are copied from the override; every other
            // setting keeps its original value.
            context.OverrideSettings<SettingsOverride>((originalSettings, settingsOverride) =>
            {
                originalSettings.DebugMode = settingsOverride.DebugMode;
                originalSettings.PatcherUpdaterSafeMode = settingsOverride.PatcherUpdaterSafeMode;
            });
            context.Downloader = new FileDownloader(context);
            // The downloader is created before the updaters that use it are registered.
            context.Downloader.DownloadComplete += Data.DownloadComplete;
            Progress = new ProgressReporter();
            _context = new LauncherUpdaterContext(context);
            // Registration order decides run order: the launcher's own updater comes before the
            // patcher updater.
            context.RegisterUpdater(_context);
            context.RegisterUpdater(new PatcherUpdater(context));
            // Runs after each updater step, so a restart starts as soon as any step marks the
            // context dirty, not at the end.
            context.Runner.PerformedStep += (sender, updater) =>
            {
                List<string> replacedFiles;
                List<object> dirtyData;
                if (context.IsDirty(out replacedFiles, out dirtyData))
                {
                    string files = "";
                    // Builds a comma-joined list: ["a.dll", "b.dll"] becomes "a.dll, b.dll, ", and
                    // the Substring below removes the final ", " to give "a.dll, b.dll".
                    foreach (string file in replacedFiles)
                    {
                        files = files + file + ", ";
                    }
                    files = files.Substring(0, files.Length - 2);
                    context.Logger.Warning("Context is set to dirty: updater restart required. The files " + files + " have been replaced.", "/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", 50L, "Initialize");

                    // Only the first dirty item is checked; if it is a safe-mode definition, its
                    // executable is started instead of the default launcher.
                    if (dirtyData.Count > 0 && dirtyData[0] is UpdaterSafeModeDefinition)
                    {
                        UpdaterSafeModeDefinition definition = (UpdaterSafeModeDefinition)dirtyData[0];
                        UpdateRestartNeeded(definition.ExecutableToRun, "");
                        return;
                    }

                    UpdateRestartNeeded("", "");
                }
            };
        }

        protected override void UpdateRestartNeeded(string executableName = "", string arguments = "")
        {
            Data.Log(Context.LocalizedMessages.UpdateRestartNeeded);
            Context.Logger.Info("===> [" + UpdateState + "] process INCOMPLETE: restart is needed! <===", "/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", 155L, "UpdateRestartNeeded");
            // Privileges are set on the executable that will be started.
            EnsureExecutePrivileges(PathsManager.Combine(Context.Settings.RootPath, string.IsNullOrWhiteSpace(executableName) ? Data.LauncherExecutableName : executableName));

            string launcherPath;
            if (!string.IsNullOrWhiteSpace(executableName))
            {
                launcherPath = PathsManager.Combine(Context.Settings.RootPath, executableName);
            }
            else
            {
                launcherPath = PathsManager.Combine(Context.Settings.RootPath, Data.LauncherExecutableName);
            }

            try
            {
                // Application.Quit is queued through the dispatcher only after the start call
                // returns; if starting throws, the launcher stays open and reports a failure.
                ApplicationStarter.StartApplication(launcherPath, "");
                Data.Dispatcher.Invoke(new Action(Application.Quit));
            }
            catch (Exception e)
            {
                Context.Logger.Error(null, "Unable to start the Launcher at " + launcherPath + ".", "/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", 179L, "UpdateRestartNeeded");
                UpdateFailed(e);
            }
        }

        protected override void UpdateCompleted()
        {
            // The bar shows 100% before the restart checks, so it reads complete even when a
            // restart follows.
            Data.Dispatcher.Invoke(new Action(ShowProgressCompleted));

            UpdaterRestartCheck restartCheck = new UpdaterRestartCheck(Context);
            SafeModeCheck safeModeCheck = new SafeModeCheck(Context);
            // Either check alone forces a restart with the default launcher executable.
            if (restartCheck.IsRestartNeeded() || safeModeCheck.IsSafeModeRestartNeeded())
            {
                UpdateRestartNeeded("", "");
                return;
            }

            Data.Log(Context.LocalizedMessages.UpdateProcessCompleted);
            Context.Logger.Info("===> [" + UpdateState + "] process COMPLETED! <===", "/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", 124L, "UpdateCompleted");
            LoadNextScene();
        }

        protected override void UpdateFailed(Exception ex)
        {
            Data.Log(Context.LocalizedMessages.UpdateProcessFailed);
            Context.Logger.Error(ex, "===> [" + UpdateState + "] process FAILED! <=== - " + ex.Message + " - " + ex.StackTrace, "/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", 144L, "UpdateFailed");

            // Without this flag the launcher stays on the current scene after a failure.
            if (Data.LaunchAnywayOnError)
            {
                LoadNextScene();
            }
        }

        protected override void UpdateNotNeeded()
        {
            LoadNextScene();
        }

        protected override void ScheduleDownloadSpeedUpdate()
        {
            Data.Schedule(new Action(UpdateDownloadSpeed));
        }

        protected override void UpdateDownloadSpeed()
        {
            Context.Downloader.DownloadSpeedMeter.Tick();
            // Shows no text while the measured speed is zero, so the label stays blank instead of
            // showing a zero rate.
            if (Context.Downloader.DownloadSpeedMeter.DownloadSpeed > 0L)
            {
                Data.DownloadSpeed.text = Context.Downloader.DownloadSpeedMeter.FormattedDownloadSpeed;
                return;
            }
            Data.DownloadSpeed.text = string.Empty;
        }

        protected override void OverrideSettings(LauncherSettings settings)
        {
            string rootPath = string.Empty;
            // Climbs three directories up from Application.dataPath: "/r/a/b/Data" gives "/r/a/b",
            // then "/r/a", then "/r".
            rootPath = Directory.GetParent(Directory.GetParent(Directory.GetParent(Application.dataPath).FullName).FullName).FullName;
            settings.RootPath = FilesManager.SanitizePath(rootPath);
        }
    }
}
