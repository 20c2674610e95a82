using System;
using System.Globalization;
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// One file of a build: where it lies under the game folder, its attributes, last write time,
    /// size and hash.
    /// </summary>
    [Serializable]
    public class BuildDefinitionEntry : IJsonSerializable
    {
        public string RelativePath;

        public FileAttributes Attributes;

        public DateTime LastWriting;

        public long Size;

        public string Hash;

        public JSONNode ToJson()
        {
            var node = new JSONObject();
            node.Add("RelativePath", new JSONString(RelativePath));
            // Attributes are stored as their int flag value and read back with AsInt.
            node.Add("Attributes", new JSONNumber((int)Attributes));
            // "u" drops fractions of a second and appends Z without converting, so a time read
            // back differs below one second.
            node.Add("LastWriting", new JSONString(LastWriting.ToString("u")));
            node.Add("Size", new JSONNumber(Size));
            node.Add("Hash", new JSONString(Hash));
            return node;
        }

        public void FromJson(JSONNode node)
        {
            // A key that is absent leaves its field as it was.
            if (node.HasKey("RelativePath"))
            {
                RelativePath = node["RelativePath"].Value;
            }

            if (node.HasKey("Attributes"))
            {
                Attributes = (FileAttributes)node["Attributes"].AsInt;
            }

            // A time that cannot be read becomes DateTime.MinValue; a missing key leaves
            // LastWriting unchanged.
            if (node.HasKey("LastWriting") && !DateTime.TryParseExact(node["LastWriting"].Value, "u", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out LastWriting))
            {
                LastWriting = DateTime.MinValue;
            }

            if (node.HasKey("Size"))
            {
                Size = node["Size"].AsLong;
            }

            if (node.HasKey("Hash"))
            {
                Hash = node["Hash"].Value;
            }
        }
    }
}
