using System.Collections.Generic;

namespace CalviTor.Patch.Core.Client.Diagnostics
{
    /// <summary>
    /// Shows what an installation check found in the engine's log.
    /// </summary>
    public static class DebugReport
    {
        public static void Write(List<string> invalidFiles)
        {
            UnityEngine.Debug.Log("Installation check: " + invalidFiles.Count + " invalid files. " + string.Join(", ", invalidFiles));
        }
    }
}
