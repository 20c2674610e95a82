using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Launcher.Core.Client;
using Launcher.Launcher.Scripts;
using UnityEngine;

namespace Launcher
{
    /// <summary>
    /// Base of the launcher's scene scripts. On Start it builds the update context from Data (set
    /// in the inspector) and hands its settings and then the context to the script's hooks. The
    /// update runs on a worker task, which calls the hooks as it goes. It starts by itself on the
    /// first frame, in Update; a script with an Update of its own (Unity then calls only that one)
    /// starts its update itself.
    /// </summary>
    public abstract class LauncherBase : MonoBehaviour
    {
        public LauncherData Data;

        private bool updateStarted;

        protected UpdatingContext Context { get; private set; }

        protected ProgressReporter Progress { get; set; }

        protected NetworkChecker NetworkChecker { get; set; }

        protected virtual string UpdateState
        {
            get { return GetType().Name; }
        }

        protected virtual string updaterName
        {
            get { return GetType().Name; }
        }

        private void Start()
        {
            LauncherSettings settings = new LauncherSettings { RemoteUrl = Data.RemoteUrl, DebugMode = Data.DebugMode };
            OverrideSettings(settings);
            Context = new UpdatingContext(settings);
            Initialize(Context);
            if (Progress != null)
            {
                Context.Runtime.ProgressChanged += Progress.Report;
                Progress.ProgressChanged += Data.ProgressChanged;
            }
        }

        private void Update()
        {
            if (!updateStarted)
            {
                updateStarted = true;
                Task.Run(StartUpdateProcess);
            }
        }

        /// <summary>
        /// Runs the registered steps. When a step replaced launcher files, the restart it asked for
        /// ends the update here.
        /// </summary>
        protected void StartUpdateProcess()
        {
            try
            {
                UpdateStarted();
                Context.Initialize();
                PrepareUpdate();
                ScheduleDownloadSpeedUpdate();
                bool performed = Context.Runner.Run();
                List<string> replacedFiles;
                List<object> dirtyData;
                if (Context.IsDirty(out replacedFiles, out dirtyData))
                {
                    return;
                }

                if (performed)
                {
                    UpdateCompleted();
                }
                else
                {
                    UpdateNotNeeded();
                }
            }
            catch (Exception ex)
            {
                UpdateFailed(ex);
            }
        }

        protected bool CheckForNetworkAvailability()
        {
            return NetworkChecker.CheckInternetConnection();
        }

        /// <summary>
        /// Whether the update server serves the launcher's updater definition.
        /// </summary>
        protected bool CheckForRemoteServiceAvailability()
        {
            Exception error;
            return NetworkChecker.CheckIfRemoteFileExists(Context.Settings.GetRemoteUpdaterDefinitionUrl(), out error);
        }

        protected void ShowUpdatingState()
        {
            Data.ProgressBar.gameObject.SetActive(true);
            Data.ResetComponents();
        }

        /// <summary>
        /// Lets the owner run the file, as the launcher executable must be on macOS and Linux.
        /// </summary>
        protected void EnsureExecutePrivileges(string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT && File.Exists(path))
            {
                System.Diagnostics.Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            }
        }

        protected virtual void OverrideSettings(LauncherSettings settings)
        {
        }

        protected virtual void Initialize(UpdatingContext context)
        {
        }

        protected virtual void UpdateStarted()
        {
            Data.Dispatcher.Invoke(ShowUpdatingState);
        }

        protected virtual void PrepareUpdate()
        {
        }

        protected virtual void UpdateCompleted()
        {
        }

        protected virtual void UpdateFailed(Exception ex)
        {
        }

        protected virtual void UpdateRestartNeeded(string executableName = "", string arguments = "")
        {
        }

        protected virtual void UpdateNotNeeded()
        {
        }

        protected virtual void ScheduleDownloadSpeedUpdate()
        {
            Data.Schedule(UpdateDownloadSpeed);
        }

        protected virtual void UpdateDownloadSpeed()
        {
        }
    }
}
