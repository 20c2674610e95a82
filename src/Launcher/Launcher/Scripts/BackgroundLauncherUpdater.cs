/*
 * A Unity component that checks in the background whether the launcher itself has an update and
 * installs it. Update counts idle time on the main thread and, once the interval is reached and no
 * check is running, starts StartCheckingForLauncherUpdates on a thread-pool task. That task checks
 * folder write access, the network and the remote service, then asks launcherUpdater whether an
 * update exists and hands off to StartUpdateProcess. The overridden callbacks report progress,
 * completion, failure or a needed restart, and every UI change goes through Data.Dispatcher. The
 * canCheckForUpdates flag is shared between these threads: it is cleared while work runs, restored
 * after most outcomes, and left false once a restart is pending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Launcher.Core;
using Launcher.Core.Client;
using Launcher.Core.Updater;
using UnityEngine;
using UnityEngine.Events;

namespace Launcher.Launcher.Scripts {
    public class BackgroundLauncherUpdater : LauncherBase {
        public float idleTimeBeforeUpdateCheck = 60f; // seconds
        public GameObject debugModeIndicator;
        /// <summary>
        /// Invoked inside Data.Dispatcher.Invoke, together with the restart dialog, whenever
        /// UpdateRestartNeeded runs.
        /// </summary>
        public UnityEvent onUpdateRestartNeeded;

        private LauncherUpdaterContext launcherUpdater;
        private float idleTime;
        /// <summary>
        /// Read by Update on the main thread and written from background tasks; while false,
        /// reaching the interval starts no check.
        /// </summary>
        private bool canCheckForUpdates;

        protected override void Initialize(UpdatingContext context) {
            // Only DebugMode and PatcherUpdaterSafeMode are copied from the override; all other
            // settings keep their original values.
            context.OverrideSettings<SettingsOverride>((originalSettings, settingsOverride) => {
                originalSettings.DebugMode = settingsOverride.DebugMode;
                originalSettings.PatcherUpdaterSafeMode = settingsOverride.PatcherUpdaterSafeMode;
            });

            Context.Runtime.ProgressChanged += Data.ProgressChanged;

            NetworkChecker = new NetworkChecker();
            launcherUpdater = new LauncherUpdaterContext(context);
            context.RegisterUpdateStep(launcherUpdater);

            // After each step the runner performs, a dirty context means files were replaced, so a
            // restart is requested instead of continuing normally.
            context.Runner.PerformedStep += (sender, updater) => {
                List<string> replacedFiles;
                List<object> dirtyData;
                if (context.IsDirty(out replacedFiles, out dirtyData)) {
                    string files = "";
                    foreach (string file in replacedFiles) {
                        files = files + file + ", ";
                    }
                    // Strips the trailing separator, e.g. "a.dll, b.dll, " becomes "a.dll, b.dll".
                    files = files.Substring(0, files.Length - 2);

                    context.Logger.Warning("Context is set to dirty: updater restart required. The files " + files + " have been replaced.");

                    // When the first dirty item is a safe mode definition, the restart launches
                    // its ExecutableToRun rather than the launcher executable.
                    if (dirtyData.Count > 0 && dirtyData[0] is UpdaterSafeModeDefinition) {
                        UpdaterSafeModeDefinition definition = (UpdaterSafeModeDefinition)dirtyData[0];
                        UpdateRestartNeeded(definition.ExecutableToRun, "");
                        return;
                    }

                    UpdateRestartNeeded("", "");
                }
            };

            // Starting at the threshold means the first Update frame already reaches it, so a
            // check begins right away instead of after one full interval.
            idleTime = idleTimeBeforeUpdateCheck;
            canCheckForUpdates = true;
            // The progress bar stays hidden until an update actually starts.
            Data.ProgressBar.gameObject.SetActive(false);
        }

        protected override void OverrideSettings(LauncherSettings settings) {
            string rootPath = string.Empty;
            // Uses MyDocuments when it resolves to a non-empty path and falls back to the user
            // profile otherwise; both get the same subfolder, and the result is sanitized.
            if (!string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments))) {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BravoZo");
            }
            else {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "BravoZo");
            }

            settings.RootPath = FilesManager.SanitizePath(rootPath);
        }

        private void Update() {
            UpdateDebugModeIndicator();

            idleTime += Time.deltaTime;
            // With the default of 60, a check is attempted about once a minute of frame time.
            if (idleTime >= idleTimeBeforeUpdateCheck) {
                if (canCheckForUpdates) {
                    Task.Run(StartCheckingForLauncherUpdates);
                }
                // The timer resets even when a check is already running, so the next attempt waits
                // a full interval.
                idleTime = 0f;
            }
        }

        private void OnDisable() {
            Context.Runtime.Stop();
        }

        private void UpdateDebugModeIndicator() {
            Context.Settings.DebugMode = Data.DebugMode;
            // The indicator shows only while debug mode is on and the progress bar is visible.
            debugModeIndicator.SetActive(Context.Settings.DebugMode && Data.ProgressBar.gameObject.activeSelf);
        }

        private void StartCheckingForLauncherUpdates() {
            // Cleared first so that Update starts no overlapping check while this one runs.
            canCheckForUpdates = false;

            if (FilesManager.IsDirectoryWritable(Context.Settings.GetApplicationDirectoryPath(), false)) {
                try {
                    Context.Logger.Info("===> [" + updaterName + "] process STARTED! <===");

                    // Each early exit shows a dialog and re-enables checks so the next interval
                    // can retry.
                    if (!CheckForNetworkAvailability()) {
                        Data.Dispatcher.Invoke(() => {
                            Data.Dialog.ShowCloseDialog(Context.LocalizedMessages.NotAvailableNetwork, string.Empty, () => Data.Dialog.CloseDialog());
                        });
                        canCheckForUpdates = true;
                        return;
                    }

                    if (!CheckForRemoteServiceAvailability()) {
                        Data.Dispatcher.Invoke(() => {
                            Data.Dialog.ShowCloseDialog(Context.LocalizedMessages.NotAvailableServers, string.Empty, () => Data.Dialog.CloseDialog());
                        });
                        canCheckForUpdates = true;
                        return;
                    }

                    // The context is initialized only after network and service checks pass, just
                    // before asking whether an update exists.
                    Context.Initialize();

                    if (!launcherUpdater.IsUpdateAvailable()) {
                        canCheckForUpdates = true;
                        Data.Dispatcher.Invoke(() => {
                            Data.DownloadSpeed.text = string.Empty;
                        });
                        return;
                    }

                    // The update runs on another task and the flag stays false here;
                    // UpdateCompleted or UpdateFailed set it back.
                    Task.Run(StartUpdateProcess);
                }
                catch (Exception ex) {
                    UpdateFailed(ex);
                }
            }
            else {
                // Without write access to the application folder nothing is attempted; the user
                // sees the settings dump as dialog details.
                Data.Dispatcher.Invoke(() => {
                    Data.Log(Context.LocalizedMessages.NotEnoughPrivileges);
                    Data.Dialog.ShowDialog(
                        Context.LocalizedMessages.NotEnoughPrivileges,
                        Context.Settings.ToDebugString(),
                        () => Data.Dialog.CloseDialog(),
                        () => Data.Dialog.CloseDialog()
                    );
                    Data.ProgressBar.gameObject.SetActive(false);
                });
                Context.Logger.Error(null, "Updating process FAILED! The Launcher has not enough privileges to write into its folder!");
                canCheckForUpdates = true;
            }
        }

        protected override void UpdateStarted() {
            // Blocks new background checks for as long as the update process runs.
            canCheckForUpdates = false;
            Data.Dispatcher.Invoke(ShowUpdatingState);
        }

        protected override void PrepareUpdate() {
        }

        protected override void UpdateDownloadSpeed() {
            Context.Runtime.DownloadMetrics.Refresh();
            // Speed is shown only when positive; otherwise the label is cleared so no stale value
            // remains.
            if (Context.Runtime.DownloadMetrics.DownloadSpeed > 0L) {
                Data.Dispatcher.Invoke(() => {
                    Data.DownloadSpeed.text = Context.Runtime.DownloadMetrics.FormattedDownloadSpeed;
                });
                return;
            }

            Data.Dispatcher.Invoke(() => {
                Data.DownloadSpeed.text = string.Empty;
            });
        }

        protected override void UpdateCompleted() {
            Data.Dispatcher.Invoke(() => {
                Data.ProgressBar.Progress = 1f;
                Data.ProgressPercentage.text = "100%";
            });

            // Once the launcher is current, the patcher and the main updater are also checked; if
            // either needs an update, a restart is requested instead of reporting completion.
            PatcherUpdater patcherUpdater = new PatcherUpdater(Context);
            Updater updater = new Updater(Context);
            if (patcherUpdater.IsUpdateRequired() || updater.IsUpdateAvailable()) {
                UpdateRestartNeeded("", "");
                return;
            }

            Data.Dispatcher.Invoke(() => {
                Data.SetStatus(Context.GetLocalizedMessages().UpdateProcessCompleted);
            });
            Context.Logger.Info("===> [" + updaterName + "] process COMPLETED! <===");
            // Reached only when nothing else needs updating, so background checks resume.
            canCheckForUpdates = true;
        }

        protected override void UpdateFailed(Exception ex) {
            Data.Dispatcher.Invoke(() => {
                Data.Log(Context.LocalizedMessages.UpdateProcessFailed);
                Data.Dialog.ShowDialog(
                    Context.LocalizedMessages.UpdateProcessFailed,
                    ex.Message,
                    () => Data.Dialog.CloseDialog(),
                    () => Data.Dialog.CloseDialog()
                );
                Data.ProgressBar.gameObject.SetActive(false);
                UnityEngine.Debug.LogException(ex);
            });
            Context.Logger.Error(ex, "===> [" + updaterName + "] process FAILED! <=== - " + ex.Message + " - " + ex.StackTrace);
            // Re-enabled so a later interval retries after any failure, including one raised from
            // StartLauncher.
            canCheckForUpdates = true;
        }

        protected override void UpdateRestartNeeded(string executableName = "", string arguments = "") {
            Data.Dispatcher.Invoke(() => {
                Data.Log(Context.LocalizedMessages.UpdateRestartNeeded);
            });
            Context.Logger.Info("===> [" + updaterName + "] process INCOMPLETE: restart is needed! <===");

            // Execute rights are set on the executable that is started.
            EnsureExecutePrivileges(PathsManager.Combine(Context.Settings.RootPath, string.IsNullOrWhiteSpace(executableName) ? Data.LauncherExecutableName : executableName));

            // A non-blank executableName is resolved under RootPath; a blank or whitespace one
            // falls back to the launcher executable.
            string filePath;
            if (!string.IsNullOrWhiteSpace(executableName)) {
                filePath = PathsManager.Combine(Context.Settings.RootPath, executableName);
            }
            else {
                filePath = PathsManager.Combine(Context.Settings.RootPath, Data.LauncherExecutableName);
            }

            Data.Dispatcher.Invoke(() => {
                // One callback only closes the dialog; the other starts the executable at filePath
                // and then quits.
                Data.Dialog.ShowDialog(
                    "Pending update!",
                    Context.LocalizedMessages.UpdateRestartNeeded,
                    () => Data.Dialog.CloseDialog(),
                    () => StartLauncher(filePath)
                );
                onUpdateRestartNeeded?.Invoke();
            });
            // Stays false, so no further checks run while a restart is pending.
            canCheckForUpdates = false;
        }

        private void StartLauncher(string filePath) {
            try {
                ApplicationStarter.StartApplication(filePath, "");
                // Quit is dispatched to the main thread and is reached only if StartApplication
                // did not throw.
                Data.Dispatcher.Invoke(Application.Quit);
            }
            catch (Exception ex) {
                Context.Logger.Error(null, "Unable to start the Launcher at " + filePath + ".");
                // Routed through UpdateFailed, which shows the error dialog and re-enables checks.
                UpdateFailed(ex);
            }
        }

        /// <summary>
        /// Name inserted into every STARTED, COMPLETED, FAILED and INCOMPLETE log line of this
        /// updater.
        /// </summary>
        protected override string updaterName {
            get { return "Background Launcher Updating"; }
        }
    }
}
