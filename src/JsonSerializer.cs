using System;

/// <summary>
/// Reads a definition from JSON text.
/// </summary>
public class JsonSerializer : ISerializer
{
    public T Deserialize<T>(string text) where T : IJsonSerializable
    {
        T result = Activator.CreateInstance<T>();
        result.FromJson(JsonNode.Parse(text));
        return result;
    }

    /// <summary>
    /// Fills a definition already made from JSON text.
    /// </summary>
    public void VWWVWWVVWWWVVWWVWWWVVVVVWVVVVVVWWWVVVWWVWVWWVWW<T>(T instance, string text) where T : IJsonSerializable
    {
        instance.FromJson(JsonNode.Parse(text));
    }
}
