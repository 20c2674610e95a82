/*
 * Holds the record for one file in a patch: what to do with it, where it lives relative to the
 * tool, and the attributes, timestamp and size it should end with. The record converts to and from
 * a flat JSON object keyed by field name. ToJson and FromJson do all the work, and every other
 * public method forwards to one of them. So a change to the format must be made in those two
 * methods only, and each key written by ToJson must match the key FromJson reads.
 */
namespace Launcher.Core
{
    /// <summary>
    /// A single file entry of a patch definition.
    /// </summary>
    [System.Serializable]
    public class PatchDefinitionEntry : IJSONSerializable
    {
        /// <summary>
        /// The operation required for this entry
        /// </summary>
        public PatchOperation Operation;

        /// <summary>
        /// Relative path of the file to be updated in the tool
        /// </summary>
        public string RelativePath;

        /// <summary>
        /// The attributes that the file should have after update
        /// </summary>
        public System.IO.FileAttributes Attributes;

        /// <summary>
        /// The last writing of the file to be updated in the tool
        /// </summary>
        public System.DateTime LastWriting;

        /// <summary>
        /// The size of the file (uncompressed)
        /// </summary>
        public long Size;

        public PatchDefinitionEntry()
        {
        }

        /// <summary>
        /// Enums are stored as their integer values, so renaming enum members keeps stored data
        /// readable, but renumbering them does not.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject node = new JSONObject();
            node.Add("Operation", new JSONNumber((int)Operation));
            node.Add("RelativePath", new JSONString(RelativePath));
            node.Add("Attributes", new JSONNumber((int)Attributes));
            // The "u" format writes whole seconds followed by a literal Z and does not convert
            // from local time. Sub-second precision is lost on a round trip.
            node.Add("LastWriting", new JSONString(LastWriting.ToString("u")));
            node.Add("Size", new JSONNumber(Size));
            return node;
        }

        /// <summary>
        /// Fills the fields of this instance from a node. It can also be applied to an entry that
        /// already has values.
        /// </summary>
        public void FromJson(JSONNode node)
        {
            // A missing key leaves that field at its current value. On a new instance that is the
            // type default.
            if (node.HasKey("Operation")) {
                Operation = (PatchOperation)node["Operation"].AsInt;
            }
            if (node.HasKey("RelativePath")) {
                RelativePath = node["RelativePath"].Value;
            }
            if (node.HasKey("Attributes")) {
                Attributes = (System.IO.FileAttributes)node["Attributes"].AsInt;
            }
            // A present but unparseable timestamp becomes DateTime.MinValue, while a missing key
            // keeps the old value. AdjustToUniversal returns a parsed value as UTC.
            if (node.HasKey("LastWriting") && !System.DateTime.TryParseExact(node["LastWriting"].Value, "u", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out LastWriting)) {
                LastWriting = System.DateTime.MinValue;
            }
            if (node.HasKey("Size")) {
                Size = node["Size"].AsLong;
            }
        }

        /// <summary>
        /// From here down, each To/Serialize method returns exactly what ToJson returns.
        /// </summary>
        public JSONNode ToJsonNode() { return ToJson(); }

        public JSONNode ToJsonNodeAlternative1() { return ToJson(); }

        public JSONNode ToJsonNodeAlternative2() { return ToJson(); }

        public JSONNode ToJsonNodeAlternative3() { return ToJson(); }

        public JSONNode ToJsonNodeAlternative4() { return ToJson(); }

        public JSONNode ToJsonNodeA() { return ToJson(); }

        public JSONNode ToJsonNodeB() { return ToJson(); }

        public JSONNode Serialize() { return ToJson(); }

        public JSONNode SerializeVariant2() { return ToJson(); }

        public JSONNode SerializeVariant3() { return ToJson(); }

        public JSONNode SerializeVariant4() { return ToJson(); }

        public JSONNode CreateSummaryNode() { return ToJson(); }

        public JSONNode SerializeVersioned() { return ToJson(); }

        public JSONNode SerializePrompt() { return ToJson(); }

        public JSONNode SerializeTrimmed() { return ToJson(); }

        public JSONNode ToJson2() { return ToJson(); }

        public JSONNode ToJson3() { return ToJson(); }

        public JSONNode ChunkMapToJson() { return ToJson(); }

        /// <summary>
        /// Each of these methods only forwards to FromJson, so they all behave the same way on
        /// missing or bad keys.
        /// </summary>
        public void FromJsonAlternative1(JSONNode node) { FromJson(node); }

        public void FromJsonAlternative2(JSONNode node) { FromJson(node); }

        public void FromJsonA(JSONNode node) { FromJson(node); }

        public void FromJsonC(JSONNode node) { FromJson(node); }

        public void Deserialize(JSONNode node) { FromJson(node); }

        public void DeserializeVariant2(JSONNode node) { FromJson(node); }

        public void DeserializeVariant3(JSONNode node) { FromJson(node); }

        public void DeserializeVariant4(JSONNode node) { FromJson(node); }

        public void DeserializeAlternate(JSONNode node) { FromJson(node); }

        public void FromJson2(JSONNode node) { FromJson(node); }
    }
}
