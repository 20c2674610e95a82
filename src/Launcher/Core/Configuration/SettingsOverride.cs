namespace Launcher.Core.Configuration
{
    /// <summary>
    /// Settings a user file under the root can change: {"DebugMode":true,"PatcherUpdaterSafeMode":false}.
    /// </summary>
    public class SettingsOverride : IJsonSerializable
    {
        public bool DebugMode;

        public bool PatcherUpdaterSafeMode;

        public void FromJson(JSONNode node)
        {
            if (node.HasKey("DebugMode"))
            {
                DebugMode = node["DebugMode"].AsBool;
            }

            if (node.HasKey("PatcherUpdaterSafeMode"))
            {
                PatcherUpdaterSafeMode = node["PatcherUpdaterSafeMode"].AsBool;
            }
        }
    }
}
