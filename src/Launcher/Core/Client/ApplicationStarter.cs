using System.Diagnostics;
using System.IO;

namespace Launcher.Core.Client
{
    /// <summary>
    /// Starts another program, in its own folder.
    /// </summary>
    public static class ApplicationStarter
    {
        public static void StartApplication(string path, string args)
        {
            Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(path) });
        }
    }
}
