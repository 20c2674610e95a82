/*
 * Converts a list of patch entries to and from a JSON object whose "Patches" array holds one
 * serialized entry per element. ToJson renders that object as indented text, and FromJson simply
 * calls Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Launcher.Core
{
    [Serializable]
    public class PatchIndex : IJsonSerializable
{
    public List<PatchIndexEntry> Patches;

    public void Deserialize(JsonNode json)
    {
        // A missing "Patches" key gives an empty list rather than null, so Patches can be
        // enumerated after any Deserialize.
        if (json.HasKey("Patches"))
        {
            JsonArray list = json["Patches"].AsArray;

            Patches = new List<PatchIndexEntry>(list.Count);
            // Entries keep the array's order, and each one fills itself from its own node.
            for (int i = 0; i < list.Count; i++)
            {
                JsonNode patch = list[i];
                PatchIndexEntry entry = new PatchIndexEntry();
                entry.Deserialize(patch);
                Patches.Add(entry);
            }
        }
        else
        {
            Patches = new List<PatchIndexEntry>();
        }
    }

    public JsonNode Serialize()
    {
        JsonObject result = new JsonObject();

        JsonArray patches = new JsonArray();
        foreach (PatchIndexEntry entry in Patches)
        {
            patches.Add(entry.Serialize());
        }

        result.Add("Patches", (JsonNode)patches);

        return result;
    }

    public string ToJson()
    {
        JsonNode node = Serialize();
        StringBuilder builder = new StringBuilder();
        // FromJson takes a JsonNode, so this text must be parsed back before it can be reloaded.
        node.WriteToStringBuilder(builder, 2, 2, JsonTextMode.Indent);

        return builder.ToString();
    }

    public void FromJson(JsonNode json)
    {
        Deserialize(json);
    }
} // class PatchIndex
} // namespace Launcher.Core
