using System;

namespace TP_VirtualLauncher.Launcher.Exceptions
{
    /// <summary>
    /// A patch that does not check out: its archive has another hash, or a file would land outside
    /// its folder.
    /// </summary>
    public class IntegrityException : Exception
    {
    }
}
