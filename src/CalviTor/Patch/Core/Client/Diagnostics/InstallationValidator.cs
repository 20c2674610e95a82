using System.Collections.Generic;
using System.IO;
using Launcher.Core;

namespace CalviTor.Patch.Core.Client.Diagnostics
{
    /// <summary>
    /// Checks the installed game against its build definition.
    /// </summary>
    public static class InstallationValidator
    {
        /// <summary>
        /// The relative paths of the files that are missing or have another hash.
        /// </summary>
        public static List<string> Validate(BuildDefinitionEntry[] entries, FileSystem fileSystem, Logger logger, string gamePath)
        {
            List<string> invalidFiles = new List<string>();
            foreach (BuildDefinitionEntry entry in entries)
            {
                string path = Path.Combine(gamePath, entry.RelativePath);
                if (!File.Exists(path) || Hashing.GetFileHash(path, fileSystem) != entry.Hash)
                {
                    logger.Warning("Invalid game file: " + entry.RelativePath);
                    invalidFiles.Add(entry.RelativePath);
                }
            }

            return invalidFiles;
        }
    }
}
