using System;

namespace CalviTor.Patch.Launcher.IO.Advanced.Http
{
    /// <summary>
    /// Checks that the update server can be reached.
    /// </summary>
    public interface IHttpHelper
    {
        bool CheckIfRemoteFileExists(string url, out Exception error);
    }
}
