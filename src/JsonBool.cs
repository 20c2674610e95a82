using System.Text;

/// <summary>
/// A JSON true or false.
/// </summary>
public class JsonBool : JsonNode
{
    private readonly bool value;

    public JsonBool(bool value)
    {
        this.value = value;
    }

    public override string Value
    {
        get { return value ? "true" : "false"; }
    }

    public override bool AsBool
    {
        get { return value; }
    }

    public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JsonTextMode mode)
    {
        builder.Append(Value);
    }
}
