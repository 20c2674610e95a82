/*
 * Reads and writes a patch description as JSONNode trees in several key layouts: its From and To
 * versions, a Hash string, a TotalSize count and a list of PatchDefinitionEntry items. Each
 * Deserialize method copies the scalar fields whose key checks pass, then rebuilds Entries by
 * handing each array element to the same-numbered method on PatchDefinitionEntry. The Serialize
 * and BuildJson methods do the reverse, emitting four scalars followed by an entries array. The
 * ToJsonString methods turn such a tree into indented text. From, To and Entries must hold values
 * before any writer runs.
 */
using System.Collections.Generic;
using System.Text;
using Launcher.Core.Versioning;

namespace Launcher.Core
{
    public partial class PatchDefinition : IJsonSerializable
    {
        /// <summary>
        /// Each scalar is assigned only when its HasKey test succeeds, so a failed test leaves that
        /// field with whatever value it had before the call. For example, a node that fails the
        /// first test keeps the existing From.
        /// </summary>
        public void Deserialize(JSONNode node)
        {
            if (node.HasKey("Update process failed because an installation directory was missing."))
            {
                // From and To are built from the node's string Value, while TotalSize below is
                // read through AsLong as a 64-bit integer.
                From = new Version(node["The delta file appears to be corrupt."].Value);
            }
            if (node.HasKey("macOS Updater: Decompressed folder does not contain .app bundle '"))
            {
                To = new Version(node["mac_update_helper.sh"].Value);
            }
            if (node.HasKey("Added new file: {0}"))
            {
                Hash = node["\""].Value;
            }
            if (node.HasKey("{0}:{1}"))
            {
                TotalSize = node["\nGetTempPath() => "].AsLong;
            }

            // Entries is always replaced, never merged. If the array check below fails, the object
            // ends with an empty list rather than its earlier entries.
            Entries = new List<PatchDefinitionEntry>();

            if (node.HasKey("'\n\n            log() {\n                echo \"$(date): $1\" >> \"$LOG_PATH\"\n            }\n\n            log \"Starting launcher update helper script...\"\n\n            log \"Waiting for original app to quit...\"\n            attempts=0\n            while lsof -Fn \"$OLD_APP_PATH\" | grep -q \"$APP_NAME\"; do\n                sleep 1\n                ((attempts++))\n                if [ \"$attempts\" -ge 10 ]; then\n                    log \"ERROR: Timed out waiting for original app to quit.\"\n                    exit 1\n                fi\n            done\n            log \"Original app has quit.\"\n\n            log \"Moving old application to ${TRASHED_APP}\"\n            if ! mv \"$OLD_APP_PATH\" \"$TRASHED_APP\"; then\n                log \"ERROR: Failed to move old application to trash. Aborting.\"\n                exit 1\n            fi\n\n            # Use osascript to move the new app and relaunch.\n            log \"Requesting administrator privileges to move new application.\"\n            osascript -e 'do shell script \"mv \\\""))
            {
                var files = node["Creating chunk map"].AsArray;
                // Elements are appended in array order, so JSON positions become list indices. In
                // a three-element array, the element at index 2 lands at Entries[2].
                for (int i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    var patchDefinitionEntry = new PatchDefinitionEntry();
                    // Each element is read by PatchDefinitionEntry.Deserialize, so nested entries
                    // are handled by the entry-level counterpart of this outer method.
                    patchDefinitionEntry.Deserialize(file);
                    Entries.Add(patchDefinitionEntry);
                }
            }
        }

        /// <summary>
        /// Builds the tree with BuildJson and renders it as indented text, starting at indent 0 and
        /// growing by 3 per nesting level.
        /// </summary>
        public string ToJsonString()
        {
            var node = BuildJson();
            var stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 0, 3, JSONTextMode.Indent);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes From and To through ToString, Hash as a string and TotalSize as a number, then
        /// adds the entries array last. From, To and Entries must be non-null here; otherwise the
        /// ToString call or the loop throws NullReferenceException.
        /// </summary>
        public JSONNode BuildJson()
        {
            var diSchema = new JSONObject();
            diSchema.Add("BravoZo", new JSONString(From.ToString()));
            diSchema.Add("ICACLS", new JSONString(To.ToString()));
            diSchema.Add("", new JSONString(Hash));
            diSchema.Add("/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Utilities/ValidatorHelper.cs", new JSONNumber(TotalSize));

            var entriesSchema = new JSONArray();
            // Each entry serializes itself through Serialize, and foreach keeps list order, so
            // Entries[0] becomes the first array element.
            foreach (var entry in Entries)
            {
                entriesSchema.Add(entry.Serialize());
            }

            diSchema.Add("Unable to retrieve update information from our servers.\n\nPlease restart the launcher and try again later.", entriesSchema);
            return diSchema;
        }

        /// <summary>
        /// Emits the same four scalars and entries array as BuildJson under its own keys. Entries
        /// are written with their SerializeVariant2, so nested objects come from the matching
        /// entry-level writer.
        /// </summary>
        public JSONNode SerializeVariant2()
        {
            var diSchema = new JSONObject();
            diSchema.Add("StartCheckingForLauncherUpdates", new JSONString(From.ToString()));
            diSchema.Add("*", new JSONString(To.ToString()));
            diSchema.Add("Retrieved definition for {0}", new JSONString(Hash));
            diSchema.Add("/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONNumber(TotalSize));

            var entriesSchema = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entriesSchema.Add(entry.SerializeVariant2());
            }

            diSchema.Add("Context is set to dirty: updater restart required. The files ", entriesSchema);
            return diSchema;
        }

        /// <summary>
        /// Follows the same steps as Deserialize with a different key set and calls
        /// DeserializeVariant2 on each element. Failed checks keep old scalar values, and Entries
        /// always ends up as a new list.
        /// </summary>
        public void DeserializeVariant2(JSONNode node)
        {
            if (node.HasKey("Operation"))
            {
                From = new Version(node["desktop.ini"].Value);
            }
            if (node.HasKey("/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs"))
            {
                To = new Version(node["LauncherNonFatal"].Value);
            }
            if (node.HasKey("Update process started."))
            {
                Hash = node["No updater definition found on remote server. The Launcher update will be skipped. Problem reference: "].Value;
            }
            if (node.HasKey("00"))
            {
                TotalSize = node["\\n"].AsLong;
            }

            // Reset happens before the array check, so a node without the array still clears any
            // entries from an earlier read.
            Entries = new List<PatchDefinitionEntry>();

            if (node.HasKey("Update context completed initialization."))
            {
                var docs = node["Attributes"].AsArray;
                for (int i = 0; i < docs.Count; i++)
                {
                    var doc = docs[i];
                    var patchDefinitionEntry = new PatchDefinitionEntry();
                    patchDefinitionEntry.DeserializeVariant2(doc);
                    Entries.Add(patchDefinitionEntry);
                }
            }
        }

        /// <summary>
        /// Third key layout, read like the others. Each array element is passed to
        /// PatchDefinitionEntry.DeserializeVariant3.
        /// </summary>
        public void DeserializeVariant3(JSONNode node)
        {
            if (node.HasKey("\nGetGamePath() => "))
            {
                From = new Version(node["Launcher update completed."].Value);
            }
            if (node.HasKey("Failed to download [{0}] files after [{1}] retries"))
            {
                To = new Version(node["Initialize"].Value);
            }
            if (node.HasKey("LastWriting"))
            {
                Hash = node["===> ["].Value;
            }
            if (node.HasKey("Unable to start the Launcher at "))
            {
                TotalSize = node["["].AsLong;
            }

            Entries = new List<PatchDefinitionEntry>();

            if (node.HasKey("/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"))
            {
                var files = node["Update process failed due to a missing or corrupted file."].AsArray;
                for (int i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    var patchDefinitionEntry = new PatchDefinitionEntry();
                    patchDefinitionEntry.DeserializeVariant3(file);
                    Entries.Add(patchDefinitionEntry);
                }
            }
        }

        /// <summary>
        /// Renders BuildJsonAlternate, which returns the SerializeVariant2 tree, with an indent
        /// step of 1 instead of the 3 used by ToJsonString. The same data therefore prints with
        /// narrower nesting.
        /// </summary>
        public string ToJsonStringVariant2()
        {
            var node = BuildJsonAlternate();
            var stringBuilder = new StringBuilder();
            node.WriteToStringBuilder(stringBuilder, 0, 1, JSONTextMode.Indent);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Fourth key layout. Scalars are read only when their checks pass, and each array element
        /// goes to DeserializeVariant4.
        /// </summary>
        public void DeserializeVariant4(JSONNode node)
        {
            if (node.HasKey("Opened"))
            {
                From = new Version(node["%"].Value);
            }
            if (node.HasKey("Cannot download the updater safe mode ARCHIVE. Falling back on normal self-update process."))
            {
                To = new Version(node["Size"].Value);
            }
            if (node.HasKey("/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"))
            {
                Hash = node["/Users/builduser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].Value;
            }
            if (node.HasKey("HandleBundleUpdate"))
            {
                TotalSize = node["true"].AsLong;
            }

            // As in the other readers, this fresh list is the only place Entries gets its value
            // during the call.
            Entries = new List<PatchDefinitionEntry>();

            if (node.HasKey("\nRemote URL => "))
            {
                var files = node["Cannot retrieve local version: "].AsArray;
                for (int i = 0; i < files.Count; i++)
                {
                    var file = files[i];
                    var patchDefinitionEntry = new PatchDefinitionEntry();
                    patchDefinitionEntry.DeserializeVariant4(file);
                    Entries.Add(patchDefinitionEntry);
                }
            }
        }

        /// <summary>
        /// Writes the third layout, and entries use SerializeVariant3 so nested objects are
        /// produced by the matching entry-level writer.
        /// </summary>
        public JSONNode SerializeVariant3()
        {
            var diSchema = new JSONObject();
            diSchema.Add("===> [", new JSONString(From.ToString()));
            diSchema.Add(" is not valid.", new JSONString(To.ToString()));
            diSchema.Add("v", new JSONString(Hash));
            diSchema.Add("===> [", new JSONNumber(TotalSize));

            var entriesSchema = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entriesSchema.Add(entry.SerializeVariant3());
            }

            diSchema.Add("Downloaded {0} files in [{1}s].", entriesSchema);
            return diSchema;
        }

        /// <summary>
        /// Writes the fourth layout with SerializeVariant4 for entries. As in the other writers,
        /// the entries array is added after the four scalars.
        /// </summary>
        public JSONNode SerializeVariant4()
        {
            var diSchema = new JSONObject();
            diSchema.Add("Update", new JSONString(From.ToString()));
            diSchema.Add("Deleting old file: ", new JSONString(To.ToString()));
            diSchema.Add("The disk ran out of space while writing files.\n\nPlease free up some disk space and try again.", new JSONString(Hash));
            diSchema.Add("Update context points to ", new JSONNumber(TotalSize));

            var entriesSchema = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entriesSchema.Add(entry.SerializeVariant4());
            }

            diSchema.Add("patch_tmp_safemode_lock", entriesSchema);
            return diSchema;
        }

        /// <summary>
        /// ToJsonStringVariant2 renders whatever this returns, so pointing it at another writer
        /// changes that method's text layout.
        /// </summary>
        public JSONNode BuildJsonAlternate() { return SerializeVariant2(); }
    }
}
