using System.Text;

/// <summary>
/// A JSON string.
/// </summary>
public class JsonString : JsonNode
{
    private readonly string value;

    public JsonString(string value)
    {
        this.value = value;
    }

    public override string Value
    {
        get { return value; }
    }

    public override bool IsString
    {
        get { return true; }
    }

    /// <summary>
    /// The indent and mode arguments are ignored, because a string has no members to lay out.
    /// </summary>
    public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JsonTextMode mode)
    {
        WriteString(builder, value);
    }
}
