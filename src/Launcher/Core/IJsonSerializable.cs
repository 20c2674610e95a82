namespace Launcher.Core
{
    /// <summary>
    /// A definition that is stored as JSON and read back from it.
    /// </summary>
    public interface IJsonSerializable
    {
        void FromJson(JSONNode node);
    }
}
