using Launcher.Core.Versioning;
using System.Collections.Generic;
using System.Text;

namespace Launcher.Core
{
    public partial class PatchDefinition : IJSONSerializable
    {
        /// <summary>
        /// Sets a field only when its key is present. A missing key leaves that field as it was, so
        /// a reused instance can keep values from an earlier read.
        /// </summary>
        public void Deserialize4(JSONNode node)
        {
            if (node.HasKey("The URL parameter is not an HTTP endpoint!"))
            {
                From = new Version(node["] process STARTED! <==="].Value);
            }
            if (node.HasKey("Unchanged file: {0}"))
            {
                To = new Version(node[" is not valid."].Value);
            }
            if (node.HasKey("UpdateRestartNeeded"))
            {
                Hash = node["/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"].Value;
            }
            if (node.HasKey("\\r"))
            {
                TotalSize = node["mainswitch"].AsLong;
            }

            // Entries is always replaced, never appended to. When the array key is absent it ends
            // up as an empty list, not null.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("settings.json"))
            {
                JSONArray entries = node["/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].AsArray;
                // Entries keep the order they have in the JSON array.
                for (int i = 0; i < entries.Count; i++)
                {
                    JSONNode entryNode = entries[i];
                    var entry = new PatchDefinitionEntry();
                    entry.Deserialize(entryNode);
                    Entries.Add(entry);
                }
            }
        }

        public string ToJsonString4()
        {
            JSONNode node = CreateNode();
            StringBuilder stringBuilder = new StringBuilder();
            // In Compact mode the text has no line breaks or indentation, so the two indent
            // numbers do not change the output.
            node.WriteToStringBuilder(stringBuilder, 3, 3, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        public string ToCompactString()
        {
            JSONNode node = CreateCompactNode();
            StringBuilder stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 4, 3, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// From, To and Entries must be non-null before this is called, because From.ToString(),
        /// To.ToString() and Entries.Count throw NullReferenceException on null. Each call builds a
        /// new node, so editing the result does not change this object.
        /// </summary>
        public JSONNode Serialize()
        {
            var node = new JSONObject();
            node.Add("Hash", new JSONString(From.ToString()));
            node.Add("Processor: ", new JSONString(To.ToString()));
            node.Add("path", new JSONString(Hash));
            node.Add("Downloading patch {0} to {1}...", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.Serialize());
            }
            node.Add("runas", entries);

            return node;
        }

        public string ToIndentedString()
        {
            JSONNode node = CreateIndentedNode();
            StringBuilder stringBuilder = new StringBuilder();
            // Indent mode starts at 1 and adds 4 per nesting level. Keys of the top object sit 5
            // spaces in, and items of an array held by one of those keys sit 9 spaces in.
            node.WriteToStringBuilder(stringBuilder, 1, 4, JSONTextMode.Indent);
            return stringBuilder.ToString();
        }

        public string ToSummaryString()
        {
            JSONNode node = CreateSummaryNode();
            StringBuilder stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 2, 2, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes the same four header values under its own keys. Each entry node comes from the
        /// entry's CreateSummaryNode, and the same non-null rules as Serialize apply.
        /// </summary>
        public JSONNode SerializeProgress()
        {
            var node = new JSONObject();
            node.Add("Update process started.", new JSONString(From.ToString()));
            node.Add("CleanAfterSafeModeUpdate", new JSONString(To.ToString()));
            node.Add("The response stream for ", new JSONString(Hash));
            node.Add("StartCheckingForLauncherUpdates", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.CreateSummaryNode());
            }
            node.Add("Attributes", entries);

            return node;
        }

        public string ToDetailedString()
        {
            JSONNode node = CreateDetailedNode();
            StringBuilder stringBuilder = new StringBuilder();
            // Starts at 5 and adds 6 per level, so the first nested level is indented 11 spaces.
            node.WriteToStringBuilder(stringBuilder, 5, 6, JSONTextMode.Indent);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Has the same non-null rules as Serialize. Each entry node comes from the entry's
        /// SerializeVersioned.
        /// </summary>
        public JSONNode SerializeVersioned()
        {
            var node = new JSONObject();
            node.Add("v", new JSONString(From.ToString()));
            node.Add("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new JSONString(To.ToString()));
            node.Add("LastWriting", new JSONString(Hash));
            node.Add("The response from {0} has an unexpected size. Expected: {1} - Actual: {2}", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.SerializeVersioned());
            }
            node.Add("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", entries);

            return node;
        }

        public string ToVersionString()
        {
            JSONNode node = CreateVersionNode();
            StringBuilder stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 8, 5, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Has the same non-null rules as Serialize. Each entry node comes from the entry's
        /// SerializePrompt.
        /// </summary>
        public JSONNode SerializePrompt()
        {
            var node = new JSONObject();
            node.Add("\\\" \" with prompt \"", new JSONString(From.ToString()));
            node.Add("\\u", new JSONString(To.ToString()));
            node.Add("BravoZo Launcher needs to update itself. Please enter your password to continue.", new JSONString(Hash));
            node.Add("LastWriting", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.SerializePrompt());
            }
            node.Add("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", entries);

            return node;
        }

        /// <summary>
        /// Has the same non-null rules as Serialize. Each entry node comes from the entry's
        /// SerializeTrimmed.
        /// </summary>
        public JSONNode SerializeTrimmed()
        {
            var node = new JSONObject();
            node.Add("u", new JSONString(From.ToString()));
            node.Add("", new JSONString(To.ToString()));
            node.Add("\nRemote URL => ", new JSONString(Hash));
            node.Add("\\n", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.SerializeTrimmed());
            }
            node.Add("true", entries);

            return node;
        }

        /// <summary>
        /// Follows the same presence rules as Deserialize but reads its own key layout. Each entry
        /// is read with the entry's DeserializeAlternate.
        /// </summary>
        public void DeserializeAlternate(JSONNode node)
        {
            if (node.HasKey("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"))
            {
                From = new Version(node["Context is set to dirty: updater restart required. The files "].Value);
            }
            if (node.HasKey("Not Enough Disk Space"))
            {
                To = new Version(node["UpdateRestartNeeded"].Value);
            }
            if (node.HasKey("The available disk space is -1, which is an invalid value. Probably this feature is not supported by your OS. Proceeding anyway..."))
            {
                Hash = node["/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].Value;
            }
            if (node.HasKey("No patches index found on the remote server. The Update process will be skipped."))
            {
                TotalSize = node["UpdateRestartNeeded"].AsLong;
            }

            // Entries is always rebuilt here as well, so it is empty rather than null when the
            // array key is missing.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("Not Enough Disk Space"))
            {
                JSONArray entries = node["Launcher application decompressed successfully."].AsArray;
                for (int i = 0; i < entries.Count; i++)
                {
                    JSONNode entryNode = entries[i];
                    var entry = new PatchDefinitionEntry();
                    entry.DeserializeAlternate(entryNode);
                    Entries.Add(entry);
                }
            }
        }

        public string ToTrimmedString()
        {
            // Serializes through SerializeTrimmed itself, so the text carries that method's keys
            // and entry nodes.
            JSONNode node = SerializeTrimmed();
            StringBuilder stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 4, 0, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        public string ToHeaderString()
        {
            JSONNode node = CreateHeaderNode();
            StringBuilder stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 5, 7, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        public JSONNode CreateNode() { return Serialize(); }

        public JSONNode CreateCompactNode() { return Serialize(); }

        public JSONNode CreateIndentedNode() { return Serialize(); }

        public JSONNode CreateSummaryNode() { return SerializeProgress(); }

        public JSONNode CreateDetailedNode() { return Serialize(); }

        public JSONNode CreateVersionNode() { return SerializeVersioned(); }

        public JSONNode CreateHeaderNode() { return Serialize(); }
    }
}
