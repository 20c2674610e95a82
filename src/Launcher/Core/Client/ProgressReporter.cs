using System;

namespace Launcher.Core.Client
{
    /// <summary>
    /// Hands the progress an update reports on to whoever shows it.
    /// </summary>
    public class ProgressReporter
    {
        public event Action<ProgressInfo> ProgressChanged;

        public void Report(ProgressInfo progress)
        {
            ProgressChanged?.Invoke(progress);
        }
    }
}
