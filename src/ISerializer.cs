/// <summary>
/// Reads a definition from its stored text.
/// </summary>
public interface ISerializer
{
    T Deserialize<T>(string text) where T : IJsonSerializable;
}
