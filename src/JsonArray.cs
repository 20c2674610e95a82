using System.Collections.Generic;
using System.Text;

/// <summary>
/// A JSON array: items in the order they were added.
/// </summary>
public class JsonArray : JsonNode
{
    private readonly List<JsonNode> items = new List<JsonNode>();

    public override JsonNode this[int index]
    {
        get { return index >= 0 && index < items.Count ? items[index] : null; }
    }

    public override int Count
    {
        get { return items.Count; }
    }

    public override bool IsArray
    {
        get { return true; }
    }

    public override IEnumerable<JsonNode> Children
    {
        get { return items; }
    }

    public void Add(JsonNode item)
    {
        items.Add(item);
    }

    internal override Enumerator CreateEnumerator()
    {
        return new Enumerator(items.ConvertAll(item => new KeyValuePair<string, JsonNode>("", item)));
    }

    public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JsonTextMode mode)
    {
        builder.Append('[');
        for (int i = 0; i < items.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(',');
            }

            if (mode == JsonTextMode.Indent)
            {
                builder.Append('\n').Append(' ', indent + indentStep);
            }

            if (items[i] == null)
            {
                builder.Append("null");
            }
            else
            {
                items[i].WriteToStringBuilder(builder, indent + indentStep, indentStep, mode);
            }
        }

        if (mode == JsonTextMode.Indent && items.Count > 0)
        {
            builder.Append('\n').Append(' ', indent);
        }

        builder.Append(']');
    }
}
