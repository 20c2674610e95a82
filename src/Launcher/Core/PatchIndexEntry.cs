using System;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    /// <summary>
    /// One patch of the patches index: it updates the game from one version to the next. A patch
    /// is known by the version it leads to.
    /// </summary>
    [Serializable]
    public class PatchIndexEntry
    {
        public Version From;

        public Version To;

        public Version Id
        {
            get { return To; }
        }

        public void Deserialize(JsonNode json)
        {
            if (json.HasKey("From"))
            {
                From = new Version(json["From"].Value);
            }

            if (json.HasKey("To"))
            {
                To = new Version(json["To"].Value);
            }
        }

        public JsonNode Serialize()
        {
            JsonObject result = new JsonObject();
            result.Add("From", new JsonString(From.ToString()));
            result.Add("To", new JsonString(To.ToString()));

            return result;
        }
    }
}
