/*
 * Holds two strings, an archive name and an executable to run, and converts them to and from JSON
 * nodes. ToJsonObject writes both fields under keys named after the fields, and ToJson renders
 * that node as indented text. FromJson passes straight to FromJsonObject, which reads back the
 * same keys. The numbered variant readers and writers follow the same pattern with other key
 * literals. None of the methods depends on call order, and all shared state lives in the two
 * public fields.
 */
using System;
using System.IO;
using UnityEngine;

namespace Launcher.Core
{
    /// <summary>
    /// Custom serializable class for update definition.
    /// </summary>
    [Serializable]
    public class UpdaterSafeModeDefinition : IJsonSerializable
    {
        /// <summary>
        /// Written under the "ArchiveName" key by ToJsonObject and restored from that key by
        /// FromJsonObject; it stays null until a reader assigns it.
        /// </summary>
        public string ArchiveName;
        /// <summary>
        /// Paired with ArchiveName and handled the same way, under the "ExecutableToRun" key.
        /// </summary>
        public string ExecutableToRun;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdaterSafeModeDefinition()
        {
            
        }

        /// <summary>
        /// Like every reader here, it assigns a field only when the checked key exists, so an
        /// absent key leaves the field's previous value in place.
        /// </summary>
        public void ReadFromNodeVariant3(JSONNode node) {
            if (node.HasKey("")) {
                ArchiveName = node["false"].Value;
            }
            if (node.HasKey("File {0}/{1}")) {
                ExecutableToRun = node["Update process failed due to file path length exceeding the Windows limit."].Value;
            }
        }

        /// <summary>
        /// Pretty toString.
        /// </summary>
        /// <returns>the pretty string</returns>
        public string ToJson() {
            // The node is built from the field values at call time, so later field changes do not
            // show in the returned string.
            JSONNode json = ToJsonObject();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Indent mode gives multi-line output, unlike the compact single-line text produced by
            // ToJsonVariant.
            json.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Same conditional-assignment pattern: each field changes only when its checked key is
        /// present.
        /// </summary>
        public void ReadFromNodeVariant2(JSONNode node) {
            if (node.HasKey("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs")) {
                ArchiveName = node["00:00"].Value;
            }

            if (node.HasKey("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs")) {
                ExecutableToRun = node["{0:0.#} MB"].Value;
            }
        }

        /// <summary>
        /// Same conditional-assignment pattern, using another set of key literals.
        /// </summary>
        public void ReadFromNodeVariant1(JSONNode node) {
            if (node.HasKey("Operation")) {
                ArchiveName = node["Debug Mode => {0}\n"].Value;
            }
            if (node.HasKey("Downloaded patch archive {0}_{1}.")) {
                ExecutableToRun = node["false"].Value;
            }
        }

        /// <summary>
        /// Exposes the data to the serializer.
        /// </summary>
        /// <returns>the serialization info</returns>
        public JSONNode ToJsonObject() {
            // A new object is created on each call, so editing the returned node never alters this
            // instance's fields.
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("ArchiveName", new JSONString(ArchiveName));
            jsonObject.Add("ExecutableToRun", new JSONString(ExecutableToRun));
            return jsonObject;
        }

        public void FromJsonObject(JSONNode node) {
            // These are the keys ToJsonObject writes, so its output read here restores both
            // fields; an empty object changes nothing.
            if (node.HasKey("ArchiveName")) {
                ArchiveName = node["ArchiveName"].Value;
            }
            if (node.HasKey("ExecutableToRun")) {
                ExecutableToRun = node["ExecutableToRun"].Value;
            }
        }

        /// <summary>
        /// Writes the same two values under different key names, so FromJsonObject does not restore
        /// fields from this layout.
        /// </summary>
        public JSONNode ToJsonObjectVariant1() {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add(".", new JSONString(ArchiveName));
            jsonObject.Add("StartGame", new JSONString(ExecutableToRun));
            return jsonObject;
        }

        public string ToJsonVariant() {
            JSONNode json = ToJsonObjectVariant1();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Compact mode puts the whole object on one line.
            json.WriteToStringBuilder(builder, 6, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Another conditional reader; with neither checked key present, both fields are left
        /// untouched.
        /// </summary>
        public void ReadFromNodeVariant4(JSONNode node) {
            if (node.HasKey("The disk ran out of space while writing files.\n\nPlease free up some disk space and try again.")) {
                ArchiveName = node["The following files are not valid after debug validation: "].Value;
            }
            if (node.HasKey("macOS Updater: Failed to create or start helper script.")) {
                ExecutableToRun = node[""].Value;
            }
        }

        /// <summary>
        /// A third key layout for the same two values, built fresh per call like ToJsonObject.
        /// </summary>
        public JSONNode ToJsonObjectVariant2() {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("StartCheckingForLauncherUpdates", new JSONString(ArchiveName));
            jsonObject.Add("Downloading", new JSONString(ExecutableToRun));
            return jsonObject;
        }

        /// <summary>
        /// Same guarded pattern: a field is assigned only after its checked key is found.
        /// </summary>
        public void ReadFromNodeVariant5(JSONNode node) {
            if (node.HasKey("Update")) {
                ArchiveName = node["/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs"].Value;
            }
            if (node.HasKey("The signature file appears to be corrupt; at least one chunk has data missing.")) {
                ExecutableToRun = node["\""].Value;
            }
        }

        /// <summary>
        /// A further key layout; like the other variants, its keys differ from those FromJsonObject
        /// reads.
        /// </summary>
        public JSONNode ToJsonObjectVariant3() {
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", new JSONString(ArchiveName));
            jsonObject.Add("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", new JSONString(ExecutableToRun));
            return jsonObject;
        }

        /// <summary>
        /// Each field keeps its prior value unless the matching checked key exists.
        /// </summary>
        public void ReadFromNodeVariant6(JSONNode node) {
            if (node.HasKey("WRN")) {
                ArchiveName = node["ArchiveName"].Value;
            }
            if (node.HasKey("Pending update!")) {
                ExecutableToRun = node["[{0}] with expected attributes of [{1}]. Found [{2}]"].Value;
            }
        }

        /// <summary>
        /// Last of the variant readers, with the same guard-then-assign steps.
        /// </summary>
        public void ReadFromNodeVariant7(JSONNode node) {
            if (node.HasKey("\n")) {
                ArchiveName = node["Operation"].Value;
            }
            if (node.HasKey("[{0}] {1}")) {
                ExecutableToRun = node[" - "].Value;
            }
        }

        /// <summary>
        /// Delegates entirely to FromJsonObject, so both accept exactly the same keys and leave
        /// missing ones unchanged.
        /// </summary>
        public void FromJson(JSONNode node) {
            FromJsonObject(node);
        }
    }
}
