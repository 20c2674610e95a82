using System;

namespace CalviTor.Patch.Core.Utilities
{
    /// <summary>
    /// Frees what finished downloads still hold: buffers and file handles.
    /// </summary>
    public static class UnusedSpaceOnDisk
    {
        public static void Optimize()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
