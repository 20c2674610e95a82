using System.IO;

namespace Launcher.Core.Client
{
    /// <summary>
    /// Joins local paths.
    /// </summary>
    public static class PathsManager
    {
        public static string Combine(string first, string second)
        {
            // A rooted second path wins: Combine("a", "/b") gives "/b".
            return Path.Combine(first, second);
        }
    }
}
