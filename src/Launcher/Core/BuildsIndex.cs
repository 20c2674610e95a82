/*
 * Keeps an ordered list of IVersion build entries and converts it to and from JSON nodes. Every
 * reader method replaces the list with a fresh one. It then takes a single array from one key of
 * the node and keeps each string element that the Version constructor accepts. Every writer method
 * emits each entry's ToString text as a JSON string under one fixed key, and the debug methods
 * render one writer's node to text. A node is read back only when writer and reader use the same
 * key, as ToJson and FromJson do. The lookup methods all read the shared AvailableBuilds list,
 * which stays null after construction until a reader assigns it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Launcher.Core.Versioning;

namespace Launcher.Core {
    /// <summary>
    /// Marks the type for runtime serializers, which see the public AvailableBuilds field; the JSON
    /// methods below build and read nodes by hand and do not depend on this attribute.
    /// </summary>
    [System.Serializable]
    public class BuildsIndex : IJsonSerializable {
        /// <summary>
        /// The one piece of state every method shares; its order is the order of the JSON array it
        /// was read from. Readers add entries without checking for repeats, so duplicates can
        /// appear. It is null from construction until a reader runs.
        /// </summary>
        public List<IVersion> AvailableBuilds;

        /// <summary>
        /// Linear scan that stops at the first match. With entries [a, b, c] and an argument equal
        /// to b, it tests a, then b, and returns true without reaching c. An empty list gives
        /// false. The list must be non-null, because Count is read before any element.
        /// </summary>
        public bool ContainsVersion(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                // Equals is called on the stored element rather than on the argument, so a null
                // argument is handed to that element's Equals instead of being dereferenced here;
                // the answer then depends on the version type.
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null both for a null list and for an empty one, so a caller cannot tell "never
        /// read" from "read but nothing parsed"; unlike ContainsVersion, it is usable straight
        /// after construction.
        /// </summary>
        public IVersion GetFirst() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            // First cannot throw here because the guard above has already proved there is at least
            // one element.
            return AvailableBuilds.First();
        }

        /// <summary>
        /// Renders the WriteJson4 node on a single line. In Compact mode the writer emits no
        /// newlines or indentation, so the two integers, which are the starting indent and the
        /// indent step, have no visible effect.
        /// </summary>
        public string ToDebugString() {
            var json = WriteJson4();
            var result = new StringBuilder();
            // Compact output is one line with ':' between key and value, for example
            // {"*":["x","y"]} for two entries whose ToString texts are x and y.
            json.WriteToStringBuilder(result, 4, 1, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Reads the node written by ToJson, since both use the AvailableBuilds key, and rebuilds
        /// the list from it.
        /// </summary>
        public void FromJson(JSONNode node) {
            // The list is replaced before anything is checked, so earlier entries are always
            // discarded. A node without the key still leaves a non-null, empty list that the
            // scanning and writing methods can use.
            AvailableBuilds = new List<IVersion>();
            var builds = node["AvailableBuilds"];
            // A missing key or a non-array value skips the loop entirely; for example
            // {"AvailableBuilds":"x"} leaves the list empty.
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    // Only string elements are tried; numbers, objects, nested arrays and JSON
                    // nulls are passed over, so in [2, "x"] only "x" reaches the Version
                    // constructor.
                    if (item != null && item.IsString) {
                        // The empty catch swallows whatever the Version constructor throws, so one
                        // bad entry drops only itself. If three strings are read and the second is
                        // rejected, the list holds the first and third, in that order.
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders WriteJson8 with indentation. The writer puts each key at start plus step and
        /// each nested element one step further, so with 3 and 4 the key line is indented 7 spaces,
        /// the elements 11, the closing bracket 7 and the closing brace 3.
        /// </summary>
        public string ToDebugString2() {
            var json = WriteJson8();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 3, 4, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Counterpart of GetFirst for the other end; it returns null on a null or empty list.
        /// </summary>
        public IVersion GetLast() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            // On a List, LINQ's Last reads the final slot by index instead of enumerating, so the
            // cost does not grow with the list length.
            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and same result as GetLast.
        /// </summary>
        public IVersion GetLast2() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Renders WriteJson14 indented from 7 with a step of 2: the key line gets 9 spaces, each
        /// array element 11, the closing bracket 9 and the closing brace 7. The opening brace gets
        /// none, because indentation is only written after a newline.
        /// </summary>
        public string ToDebugString3() {
            var json = WriteJson14();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 7, 2, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Compact rendering of WriteJson9; the 1 and 3 indent arguments do not change the
        /// single-line output.
        /// </summary>
        public string ToDebugString4() {
            var json = WriteJson9();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 1, 3, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and same result as GetLast.
        /// </summary>
        public IVersion GetLast3() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Follows the FromJson steps but looks up its own key. A node produced by ToJson lacks
        /// that key, so reading it here leaves an empty list.
        /// </summary>
        public void ReadJson1(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["Update context points to "];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compact, single-line rendering of WriteJson2; the 7 and 7 indent arguments have no
        /// effect in this mode.
        /// </summary>
        public string ToDebugString5() {
            var json = WriteJson2();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 7, 7, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Builds an object with exactly one array member and appends one JSON string per entry, in
        /// list order. An empty list yields an empty array. The list and each of its entries must
        /// be non-null, because the loop enumerates the list and calls ToString on every element.
        /// </summary>
        public JSONNode WriteJson1() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                // Writing stores the ToString text, so a reader can rebuild an entry only if the
                // Version constructor accepts that same text.
                builds.Add(new JSONString(build.ToString()));
            }

            // This key differs from the one FromJson reads, so feeding this node to FromJson
            // produces an empty list.
            json.Add("StartCheckingForLauncherUpdates", builds);
            return json;
        }

        /// <summary>
        /// Indented rendering of WriteJson16 from 5 with a step of 4: the key line sits at 9 spaces
        /// and the elements at 13.
        /// </summary>
        public string ToDebugString6() {
            var json = WriteJson16();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 5, 4, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Compact rendering of WriteJson5; the 6 and 2 indent values are ignored in this mode.
        /// </summary>
        public string ToDebugString7() {
            var json = WriteJson5();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 6, 2, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Compact text of the ToJson node, the one form among these strings that FromJson reads
        /// back after parsing.
        /// </summary>
        public string ToDebugString8() {
            var json = ToJson();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 6, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Compact rendering of WriteJson20; the indent arguments do not alter the output.
        /// </summary>
        public string ToDebugString9() {
            var json = WriteJson20();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 3, 3, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetFirst, including null for an unassigned list.
        /// </summary>
        public IVersion GetFirst2() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same construction as WriteJson1 under a different key; ToDebugString5 and
        /// ToDebugString11 render this node.
        /// </summary>
        public JSONNode WriteJson2() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("MB\n", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst3() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Gives the opposite answer to ContainsVersion: false as soon as any element equals the
        /// argument, and true only after a full scan finds none. An empty list therefore gives
        /// true. A null list throws on Count.
        /// </summary>
        public bool CheckVersion1(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Emits the same array contents as ToJson, under its own key.
        /// </summary>
        public JSONNode WriteJson3() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("HandleBundleUpdate", builds);
            return json;
        }

        /// <summary>
        /// Source node for ToDebugString and ToDebugString17; the array is built the same way as in
        /// ToJson.
        /// </summary>
        public JSONNode WriteJson4() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("*", builds);
            return json;
        }

        /// <summary>
        /// Same absence test as CheckVersion1: it returns true only when no stored element equals
        /// the argument.
        /// </summary>
        public bool CheckVersion2(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the list and then fills it from the array under its own key, skipping
        /// non-strings and rejected strings as FromJson does.
        /// </summary>
        public void ReadJson2(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["\\f"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Node rendered by ToDebugString7; the entries are the ToString texts in list order.
        /// </summary>
        public JSONNode WriteJson5() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("GetLogsFilePath() => ", builds);
            return json;
        }

        /// <summary>
        /// Same read steps as FromJson against a different key; when the key is absent, the list
        /// ends up empty rather than null.
        /// </summary>
        public void ReadJson3(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same membership test as ContainsVersion: true on the first equal element, false after a
        /// full scan without one.
        /// </summary>
        public bool CheckVersion3(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the list from the array under its own key; elements that are not strings, or
        /// that the constructor rejects, are dropped silently.
        /// </summary>
        public void ReadJson4(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["Version"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same null-or-empty guard as GetLast, returning the final entry otherwise.
        /// </summary>
        public IVersion GetLast4() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast5() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Membership test identical to ContainsVersion; a null list throws before the loop begins.
        /// </summary>
        public bool CheckVersion4(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst4() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst5() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Writes the array of ToString texts under its own fixed key; the list must be assigned
        /// first.
        /// </summary>
        public JSONNode WriteJson6() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("https://api.downloads.example/downloads?type=APP", builds);
            return json;
        }

        /// <summary>
        /// Same scan as ContainsVersion; with duplicates in the list, it still stops at the
        /// earliest match.
        /// </summary>
        public bool CheckVersion5(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst6() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Node rendered by ToDebugString21; the array is built as in ToJson but stored under
        /// another key.
        /// </summary>
        public JSONNode WriteJson7() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("\n\nPlease free up some disk space and try again.", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast6() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast7() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst7() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst8() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Membership test matching ContainsVersion, comparing with each stored element's Equals.
        /// </summary>
        public bool CheckVersion6(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Node shared by ToDebugString2 (indented) and ToDebugString16 (compact), so both strings
        /// carry the same key and entries.
        /// </summary>
        public JSONNode WriteJson8() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("Unable to set executing privileges on {FilePath}.", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast8() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Compact rendering of WriteJson19, one of four debug strings built on that node.
        /// </summary>
        public string ToDebugString10() {
            var json = WriteJson19();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 6, 0, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion7(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Indented rendering of the same node as ToDebugString5, from 5 with a step of 3: the key
        /// line at 8 spaces and the elements at 11.
        /// </summary>
        public string ToDebugString11() {
            var json = WriteJson2();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 5, 3, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Replaces the list from its own key; a node that lacks the key leaves an empty list.
        /// </summary>
        public void ReadJson5(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["\nRemote URL => "];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst9() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst10() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Compact rendering of WriteJson21; the 7 and 8 indent arguments leave the one-line text
        /// unchanged.
        /// </summary>
        public string ToDebugString12() {
            var json = WriteJson21();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 7, 8, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// The key written here is the same one ReadJson10 and ReadJson14 look up, so either reader
        /// rebuilds the list from this node, keeping the entries the Version constructor accepts.
        /// </summary>
        public JSONNode WriteJson9() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", builds);
            return json;
        }

        /// <summary>
        /// Looks up the same key as ReadJson15, so the two readers produce the same list from the
        /// same node.
        /// </summary>
        public void ReadJson6(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["To"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast9() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Renders WriteJson14 indented from 0 with a step of 5: the key at 5 spaces, the elements
        /// at 10, the closing bracket at 5 and the closing brace at column 0.
        /// </summary>
        public string ToDebugString13() {
            var json = WriteJson14();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 5, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Array of ToString texts under its own key, built the same way as ToJson.
        /// </summary>
        public JSONNode WriteJson10() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("/s", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast10() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Node rendered by ToDebugString25.
        /// </summary>
        public JSONNode WriteJson11() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("Fixed metadata for {0}", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst11() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst12() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Shares its key with ReadJson8 and ReadJson12; all three build the same list from a given
        /// node.
        /// </summary>
        public void ReadJson7(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["From"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Node rendered by ToDebugString26 and ToDebugString29; the array is built as in the other
        /// writers.
        /// </summary>
        public JSONNode WriteJson12() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("", builds);
            return json;
        }

        /// <summary>
        /// Same key and same steps as ReadJson7, so the result is the same.
        /// </summary>
        public void ReadJson8(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["From"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compact rendering of WriteJson19; it produces the same text as ToDebugString10 and
        /// ToDebugString22, since Compact ignores the indent values.
        /// </summary>
        public string ToDebugString14() {
            var json = WriteJson19();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 2, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Indented rendering of WriteJson18 from 5 with a step of 1: the key line at 6 spaces and
        /// each element at 7.
        /// </summary>
        public string ToDebugString15() {
            var json = WriteJson18();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 5, 1, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast11() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Replaces the list from its own key, skipping anything that is not a string the Version
        /// constructor accepts.
        /// </summary>
        public void ReadJson9(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["]. Found ["];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Node rendered by ToDebugString19.
        /// </summary>
        public JSONNode WriteJson13() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("RelativePath", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast12() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Node used by three debug strings: ToDebugString3 and ToDebugString13 indent it, and
        /// ToDebugString28 prints it compactly.
        /// </summary>
        public JSONNode WriteJson14() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("Updated file: {0}", builds);
            return json;
        }

        /// <summary>
        /// The writer that pairs with FromJson. For a list of two builds whose ToString texts the
        /// Version constructor accepts, FromJson on this node restores two entries in the same
        /// order; an entry whose text is rejected is lost on the way back.
        /// </summary>
        public JSONNode ToJson() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            // The key has to stay identical to the one FromJson looks up; if either side changes,
            // reads return an empty list.
            json.Add("AvailableBuilds", builds);
            return json;
        }

        /// <summary>
        /// Compact rendering of WriteJson8, the same node ToDebugString2 indents.
        /// </summary>
        public string ToDebugString16() {
            var json = WriteJson8();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 6, 7, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst13() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Reads the key that WriteJson9 writes, so a WriteJson9 node passed here rebuilds the
        /// list.
        /// </summary>
        public void ReadJson10(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces exactly the same text as ToDebugString: same node, Compact mode, and the
        /// differing indent arguments are ignored.
        /// </summary>
        public string ToDebugString17() {
            var json = WriteJson4();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 6, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Indented rendering of WriteJson19 with a step of 0: the key line, the array elements and
        /// both closing marks all sit at 6 spaces, so nesting is not visible in the layout.
        /// </summary>
        public string ToDebugString18() {
            var json = WriteJson19();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 6, 0, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Array of ToString texts under its own key, with the same preconditions as ToJson.
        /// </summary>
        public JSONNode WriteJson15() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("UpdateCompleted", builds);
            return json;
        }

        /// <summary>
        /// Node rendered by ToDebugString6 (indented) and ToDebugString20 (compact).
        /// </summary>
        public JSONNode WriteJson16() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("])", builds);
            return json;
        }

        /// <summary>
        /// Replaces the list from its own key; an absent or non-array value leaves it empty.
        /// </summary>
        public void ReadJson11(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["StartGame"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same key and same steps as ReadJson7 and ReadJson8.
        /// </summary>
        public void ReadJson12(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["From"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst14() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Writes the same key as WriteJson20, so the two methods return equal content for the same
        /// list.
        /// </summary>
        public JSONNode WriteJson17() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", builds);
            return json;
        }

        /// <summary>
        /// Replaces the list from its own key, dropping any element that is not a string or that
        /// fails to construct.
        /// </summary>
        public void ReadJson13(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["ArchiveName"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast13() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst15() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Compact rendering of WriteJson13.
        /// </summary>
        public string ToDebugString19() {
            var json = WriteJson13();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 3, 5, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Compact rendering of WriteJson16, the same node ToDebugString6 indents.
        /// </summary>
        public string ToDebugString20() {
            var json = WriteJson16();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 4, 6, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast14() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast15() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        public bool CheckVersion8(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast16() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same key as ReadJson10, so it gives the same list for the same node.
        /// </summary>
        public void ReadJson14(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast17() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion9(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst16() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion10(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst17() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion11(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Node rendered by ToDebugString15 and ToDebugString24, both in Indent mode.
        /// </summary>
        public JSONNode WriteJson18() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("Context is set to dirty: updater restart required. The files ", builds);
            return json;
        }

        /// <summary>
        /// Leaves AvailableBuilds null. GetFirst and GetLast handle that by returning null, but
        /// ContainsVersion, the scanning checks and every writer throw until a reader has assigned
        /// a list.
        /// </summary>
        public BuildsIndex() {
        }

        /// <summary>
        /// Indented rendering of WriteJson7 from 0 with a step of 8: the key line at 8 spaces and
        /// the elements at 16.
        /// </summary>
        public string ToDebugString21() {
            var json = WriteJson7();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 8, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst18() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same key as ReadJson6, with the same outcome.
        /// </summary>
        public void ReadJson15(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["To"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst19() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        public bool CheckVersion12(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Compact rendering of WriteJson19; the text is identical to ToDebugString10 and
        /// ToDebugString14.
        /// </summary>
        public string ToDebugString22() {
            var json = WriteJson19();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 7, 4, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion13(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast18() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion14(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same membership scan as ContainsVersion.
        /// </summary>
        public bool CheckVersion15(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the list from its own key, following the FromJson steps.
        /// </summary>
        public void ReadJson16(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast19() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast20() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        public bool CheckVersion16(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast21() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Replaces the list from its own key; a node written by ToJson yields an empty list here.
        /// </summary>
        public void ReadJson17(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Utilities/ValidatorHelper.cs"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compact rendering of ToJson, giving the same text as ToDebugString8.
        /// </summary>
        public string ToDebugString23() {
            var json = ToJson();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 1, 5, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Indented rendering of WriteJson18 from 0 with a step of 6: the key line at 6 spaces and
        /// the elements at 12.
        /// </summary>
        public string ToDebugString24() {
            var json = WriteJson18();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 6, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Node behind ToDebugString10, 14, 18 and 22; in compact form it reads {"Entries":[...]}
        /// with one quoted string per entry.
        /// </summary>
        public JSONNode WriteJson19() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("Entries", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst20() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast22() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Indented rendering of WriteJson11 from 7 with a step of 8: the key line at 15 spaces and
        /// the elements at 23.
        /// </summary>
        public string ToDebugString25() {
            var json = WriteJson11();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 7, 8, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast23() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Indented rendering of WriteJson12 from 5 with a step of 5: the key line at 10 spaces and
        /// the elements at 15.
        /// </summary>
        public string ToDebugString26() {
            var json = WriteJson12();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 5, 5, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Writes the same key as WriteJson17, so their output matches for the same list.
        /// </summary>
        public JSONNode WriteJson20() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst21() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast24() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        public bool CheckVersion17(IVersion version) {
            for (int i = 0; i < AvailableBuilds.Count; i++) {
                if (AvailableBuilds[i].Equals(version)) {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the list from its own key, keeping only the strings the Version constructor
        /// accepts.
        /// </summary>
        public void ReadJson18(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["Attributes"];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indented rendering of the ToJson node from 2 with a step of 2: the key line at 4 spaces,
        /// the elements at 6, and the closing brace at 2.
        /// </summary>
        public string ToDebugString27() {
            var json = ToJson();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 2, 2, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Node rendered by ToDebugString12.
        /// </summary>
        public JSONNode WriteJson21() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("GetBuildDefinition", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst22() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Compact rendering of WriteJson14, the same node ToDebugString3 and ToDebugString13
        /// indent.
        /// </summary>
        public string ToDebugString28() {
            var json = WriteJson14();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 2, 2, JSONTextMode.Compact);
            return result.ToString();
        }

        /// <summary>
        /// Indented rendering of WriteJson12 from 0 with a step of 7: the key line at 7 spaces and
        /// the elements at 14.
        /// </summary>
        public string ToDebugString29() {
            var json = WriteJson12();
            var result = new StringBuilder();
            json.WriteToStringBuilder(result, 0, 7, JSONTextMode.Indent);
            return result.ToString();
        }

        /// <summary>
        /// Array of ToString texts under its own key; the list and its entries must be non-null.
        /// </summary>
        public JSONNode WriteJson22() {
            var json = new JSONObject();
            var builds = new JSONArray();
            foreach (var build in AvailableBuilds) {
                builds.Add(new JSONString(build.ToString()));
            }

            json.Add("/Users/builder/Projects/SampleApp/SampleApp2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", builds);
            return json;
        }

        /// <summary>
        /// Same guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirst23() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Replaces the list from its own key; an absent key leaves it empty but non-null.
        /// </summary>
        public void ReadJson19(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["="];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same guard and result as GetLast.
        /// </summary>
        public IVersion GetLast25() {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0) {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Replaces the list from its own key, skipping non-string elements and strings the Version
        /// constructor rejects.
        /// </summary>
        public void ReadJson20(JSONNode node) {
            AvailableBuilds = new List<IVersion>();
            var builds = node["Launcher application decompressed successfully."];
            if (builds != null && builds.IsArray) {
                foreach (var item in builds.AsArray.Children) {
                    if (item != null && item.IsString) {
                        try {
                            var version = new Version(item.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch {
                        }
                    }
                }
            }
        }
    }
}
