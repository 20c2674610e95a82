/*
 * Converts a patch definition (a From and To version, a hash, a total size and a list of entries)
 * to and from SimpleJSON nodes and strings. BuildJsonNode writes the keys From, To, Hash,
 * TotalSize and Entries, and FromJson2 reads that same layout, so EmitToJSON output can be read
 * back through it; the interface FromJson also routes to FromJson2. The numbered ToJson and
 * ChunkMapToJson2 builders write the same values under other key sets, and each hands entry
 * serialization to a different PatchDefinitionEntry method. The string methods call a Build*
 * wrapper and then write the node in compact or indented mode. Both readers replace Entries on
 * every call but keep any scalar field whose key is absent.
 */
using System.Collections.Generic;
using System.Text;
using Launcher.Core.Versioning;

namespace Launcher.Core
{
    public partial class PatchDefinition : IJsonSerializable
    {
        /// <summary>
        /// Fields are added in a fixed order, and entries keep their list order through
        /// item.ToJson(). From, To and Entries must be non-null, because ToString and Count are
        /// called on them without a check.
        /// </summary>
        public JSONNode BuildJsonNode()
        {
            JSONObject result = new JSONObject();
            result.Add("From", new JSONString(From.ToString()));
            result.Add("To", new JSONString(To.ToString()));
            result.Add("Hash", new JSONString(Hash));
            result.Add("TotalSize", new JSONNumber(TotalSize));
            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ToJson());
            }
            result.Add("Entries", entriesResult);
            return result;
        }

        /// <summary>
        /// Has the same shape as FromJson2: each scalar is assigned only when its guard key is
        /// present, and Entries is always rebuilt.
        /// </summary>
        public void FromJson1(JSONNode node)
        {
            if (node.HasKey("/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"))
            {
                From = new Version(node["macOS Updater: Failed to download .app bundle zip from "].Value);
            }

            if (node.HasKey("\nGetRemotePatchesIndexUrl() => "))
            {
                To = new Version(node["Operation"].Value);
            }

            if (node.HasKey("' as expected."))
            {
                Hash = node["Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files."].Value;
            }

            if (node.HasKey("RelativePath"))
            {
                TotalSize = node["/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].AsLong;
            }

            // The list is replaced before the key check, so a node without an entries array leaves
            // an empty list and none of the previously loaded entries.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs"))
            {
                JSONArray entries = node["Update process failed because the disk is full."].AsArray;
                for (int i = 0; i < entries.Count; ++i)
                {
                    JSONNode entry = entries[i];
                    PatchDefinitionEntry newEntry = new PatchDefinitionEntry();
                    // Each entry here is parsed with PatchDefinitionEntry.FromJson, while
                    // FromJson2 uses the entry's FromJson2.
                    newEntry.FromJson(entry);
                    Entries.Add(newEntry);
                }
            }
        }

        /// <summary>
        /// Compact output of the plain-key node. Its keys match what FromJson2 looks for, so the
        /// string can be parsed back and read with that method.
        /// </summary>
        public string EmitToJSON()
        {
            var json = BuildJsonNode();
            var sb = new StringBuilder();
            json.WriteToStringBuilder(sb, 1, 1, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Reads the layout BuildJsonNode writes. A missing key leaves its field unchanged: a node
        /// holding only "To" and "Entries" updates To and Entries, and From, Hash and TotalSize
        /// keep their earlier values.
        /// </summary>
        public void FromJson2(JSONNode node)
        {
            if (node.HasKey("From"))
            {
                From = new Version(node["From"].Value);
            }

            if (node.HasKey("To"))
            {
                To = new Version(node["To"].Value);
            }

            if (node.HasKey("Hash"))
            {
                Hash = node["Hash"].Value;
            }

            if (node.HasKey("TotalSize"))
            {
                // AsLong converts the stored JSON number back to the long field.
                TotalSize = node["TotalSize"].AsLong;
            }

            // Replaced up front, so calling this twice never accumulates entries from both nodes.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("Entries"))
            {
                JSONArray entries = node["Entries"].AsArray;
                for (int i = 0; i < entries.Count; ++i)
                {
                    JSONNode entry = entries[i];
                    PatchDefinitionEntry newEntry = new PatchDefinitionEntry();
                    newEntry.FromJson2(entry);
                    Entries.Add(newEntry);
                }
            }
        }

        /// <summary>
        /// Writes the same four values and entry list as BuildJsonNode, with entries from
        /// item.ToJson(), but under a different set of keys that neither reader looks for.
        /// </summary>
        public JSONNode ToJson1()
        {
            JSONObject result = new JSONObject();

            result.Add("\\t", new JSONString(From.ToString()));
            result.Add("", new JSONString(To.ToString()));
            result.Add("Unable to set executing privileges on {FilePath}.", new JSONString(Hash));
            result.Add("/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", new JSONNumber(TotalSize));

            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ToJson());
            }
            result.Add("\n", entriesResult);

            return result;
        }
        
        /// <summary>
        /// Routed through BuildVerboseJsonNode to ToJson2 and written in Indent mode.
        /// </summary>
        public string ToVerboseHumanString()
        {
            var json = BuildVerboseJsonNode();
            StringBuilder builder = new StringBuilder();
            json.WriteToStringBuilder(builder, 5, 3, JSONTextMode.Indent);
            return builder.ToString();
        }
        
        /// <summary>
        /// Routed through BuildVeryVerboseJsonNode to ToJson3 and written in Compact mode.
        /// </summary>
        public string ToVeryVerboseHumanString()
        {
            var json = BuildVeryVerboseJsonNode();
            StringBuilder builder = new StringBuilder();
            json.WriteToStringBuilder(builder, 4, 8, JSONTextMode.Compact);
            return builder.ToString();
        }
        
        /// <summary>
        /// Routed through BuildVerboseJsonNode2 to ToJson4 and written in Indent mode.
        /// </summary>
        public string ToVerboseHumanString2()
        {
            var json = BuildVerboseJsonNode2();
            StringBuilder builder = new StringBuilder();
            json.WriteToStringBuilder(builder, 4, 1, JSONTextMode.Indent);
            return builder.ToString();
        }
        
        /// <summary>
        /// Same four values under its own keys. Entries come from PatchDefinitionEntry.ToJson2, so
        /// their shape follows that method, not item.ToJson().
        /// </summary>
        public JSONNode ToJson2()
        {
            JSONObject result = new JSONObject();

            result.Add("/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONString(From.ToString()));
            result.Add("PatcherUpdaterSafeMode", new JSONString(To.ToString()));
            result.Add("File {0}/{1}", new JSONString(Hash));
            result.Add("Version", new JSONNumber(TotalSize));

            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ToJson2());
            }
            result.Add("url", entriesResult);
            
            return result;
        }
        
        /// <summary>
        /// Same values again under another key set, with entries serialized by
        /// PatchDefinitionEntry.ToJson3.
        /// </summary>
        public JSONNode ToJson3()
        {
            JSONObject result = new JSONObject();

            result.Add("Creating chunk map", new JSONString(From.ToString()));
            result.Add("\\r", new JSONString(To.ToString()));
            result.Add("UpdateRestartNeeded", new JSONString(Hash));
            result.Add("Fixed file attributes: {0}", new JSONNumber(TotalSize));

            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ToJson3());
            }
            result.Add("Update context completed initialization.", entriesResult);
            
            return result;
        }
        
        /// <summary>
        /// Here each entry contributes its own ChunkMapToJson result, so the nested shape depends
        /// entirely on PatchDefinitionEntry.
        /// </summary>
        public JSONNode ToJson4()
        {
            JSONObject result = new JSONObject();

            result.Add("LastWriting", new JSONString(From.ToString()));
            result.Add("Updating file: {0}", new JSONString(To.ToString()));
            result.Add("\nMessage: ", new JSONString(Hash));
            result.Add("-a '", new JSONNumber(TotalSize));

            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ChunkMapToJson());
            }
            result.Add("Re-downloading invalid files - attempt {0}", entriesResult);
            
            return result;
        }
        
        /// <summary>
        /// Routed through BuildChunkMapJsonNode to ChunkMapToJson2 and written in Compact mode.
        /// </summary>
        public string ChunkMapToJson()
        {
            var json = BuildChunkMapJsonNode();
            var sb = new StringBuilder();
            json.WriteToStringBuilder(sb, 4, 0, JSONTextMode.Compact);
            return sb.ToString();
        }
        
        /// <summary>
        /// Uses item.ToJson() for the entries like BuildJsonNode does, but places the values and
        /// the array under different keys.
        /// </summary>
        public JSONNode ChunkMapToJson2()
        {
            JSONObject result = new JSONObject();

            result.Add("", new JSONString(From.ToString()));
            result.Add("\\\"", new JSONString(To.ToString()));
            result.Add("/Users/devuser/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(Hash));
            result.Add("TryDownloadUpdaterSafeModeArchive", new JSONNumber(TotalSize));

            JSONArray entriesResult = new JSONArray();
            for (int i = 0; i < Entries.Count; ++i)
            {
                PatchDefinitionEntry item = Entries[i];
                entriesResult.Add(item.ToJson());
            }
            result.Add("LastWriting", entriesResult);
            
            return result;
        }

        /// <summary>
        /// Definitions are read from the plain-key layout.
        /// </summary>
        void IJsonSerializable.FromJson(JSONNode node) { FromJson2(node); }

        /// <summary>
        /// These wrappers are the only link between the string methods and the numbered builders.
        /// Repointing one changes the output of the string method that calls it.
        /// </summary>
        public JSONNode BuildVerboseJsonNode() { return ToJson2(); }

        public JSONNode BuildVeryVerboseJsonNode() { return ToJson3(); }

        public JSONNode BuildVerboseJsonNode2() { return ToJson4(); }

        public JSONNode BuildChunkMapJsonNode() { return ChunkMapToJson2(); }
    }
}
