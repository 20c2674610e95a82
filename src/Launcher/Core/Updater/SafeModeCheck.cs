using System.Collections.Generic;

namespace Launcher.Core.Updater
{
    /// <summary>
    /// Whether the update asks for a restart into the remote safe-mode executable.
    /// </summary>
    public class SafeModeCheck
    {
        private readonly UpdatingContext context;

        public SafeModeCheck(UpdatingContext context)
        {
            this.context = context;
        }

        public bool IsSafeModeRestartNeeded()
        {
            List<string> replacedFiles;
            List<object> dirtyData;
            return context.IsDirty(out replacedFiles, out dirtyData) && dirtyData.Exists(data => data is UpdaterSafeModeDefinition);
        }
    }
}
