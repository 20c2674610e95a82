/*
 * Holds a list of build entries and converts it to and from JSON, leaving each entry's own fields
 * to BuildDefinitionEntry. Both string methods build a fresh node through ToJson and write it in
 * compact mode, differing only in the two numeric arguments. FromJson replaces Entries as a whole.
 */
using System;
using System.Text;

namespace Launcher.Core
{
    [Serializable]
    public class BuildDefinition : IJsonSerializable
    {
        public BuildDefinitionEntry[] Entries;

        public BuildDefinition()
        {
        }

        public string ToJsonString()
        {
            var json = ToJson();
            var str = new StringBuilder();
            json.WriteToStringBuilder(str, 7, 5, JSONTextMode.Compact);
            return str.ToString();
        }

        public string ToCompactJsonString()
        {
            var json = ToJson();
            var str = new StringBuilder();
            json.WriteToStringBuilder(str, 2, 2, JSONTextMode.Compact);
            return str.ToString();
        }

        public JSONNode ToJson()
        {
            var json = new JSONObject();
            var entries = new JSONArray();
            // Entries must be set before this runs, because the constructor leaves it null.
            foreach (BuildDefinitionEntry entry in Entries)
            {
                var entryJson = entry.ToJson();
                entries.Add(entryJson);
            }

            json.Add("Entries", entries);
            return json;
        }

        public void FromJson(JSONNode json)
        {
            if (json.HasKey("Entries"))
            {
                var entries = json["Entries"].AsArray;
                // The array is sized from the JSON array, so entry order is kept index for index.
                Entries = new BuildDefinitionEntry[entries.Count];
                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    BuildDefinitionEntry entryToAdd = new BuildDefinitionEntry();
                    entryToAdd.FromJson(entry);
                    Entries[i] = entryToAdd;
                }

                return;
            }

            // A missing key yields an empty array rather than null, so ToJson can still run
            // afterwards.
            Entries = new BuildDefinitionEntry[0];
        }
    }
}
