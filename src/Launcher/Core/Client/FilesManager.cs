using System;
using System.IO;

namespace Launcher.Core.Client
{
    /// <summary>
    /// Checks on the launcher's folders.
    /// </summary>
    public static class FilesManager
    {
        /// <summary>
        /// The full path, without a trailing separator.
        /// </summary>
        public static string SanitizePath(string path)
        {
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Whether a file can be created in the folder; with throwIfFails the failure is thrown
        /// instead of answered.
        /// </summary>
        public static bool IsDirectoryWritable(string path, bool throwIfFails)
        {
            try
            {
                Directory.CreateDirectory(path);
                string probe = Path.Combine(path, Path.GetRandomFileName());
                File.WriteAllBytes(probe, new byte[0]);
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                if (throwIfFails)
                {
                    throw;
                }

                return false;
            }
        }
    }
}
