using System.Collections.Generic;

namespace Launcher.Core.Updater
{
    /// <summary>
    /// Whether the update replaced launcher files, so the launcher must restart.
    /// </summary>
    public class UpdaterRestartCheck
    {
        private readonly UpdatingContext context;

        public UpdaterRestartCheck(UpdatingContext context)
        {
            this.context = context;
        }

        public bool IsRestartNeeded()
        {
            List<string> replacedFiles;
            List<object> dirtyData;
            return context.IsDirty(out replacedFiles, out dirtyData);
        }
    }
}
