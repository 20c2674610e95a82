using System.Collections.Generic;
using System.Text;

/// <summary>
/// A JSON object: members in the order they were added; adding a key again replaces its value.
/// </summary>
public class JsonObject : JsonNode
{
    private readonly List<KeyValuePair<string, JsonNode>> members = new List<KeyValuePair<string, JsonNode>>();

    /// <summary>
    /// Answers null both for a missing key and for a member whose value is null; use HasKey to tell
    /// them apart.
    /// </summary>
    public override JsonNode this[string key]
    {
        get
        {
            int index = IndexOf(key);
            return index < 0 ? null : members[index].Value;
        }
    }

    public override int Count
    {
        get { return members.Count; }
    }

    public override IEnumerable<JsonNode> Children
    {
        get
        {
            foreach (KeyValuePair<string, JsonNode> member in members)
            {
                yield return member.Value;
            }
        }
    }

    public override bool HasKey(string key)
    {
        return IndexOf(key) >= 0;
    }

    /// <summary>
    /// Replacing a key keeps its first position, so the written order does not change.
    /// </summary>
    public void Add(string key, JsonNode value)
    {
        int index = IndexOf(key);
        if (index < 0)
        {
            members.Add(new KeyValuePair<string, JsonNode>(key, value));
        }
        else
        {
            members[index] = new KeyValuePair<string, JsonNode>(key, value);
        }
    }

    internal override Enumerator CreateEnumerator()
    {
        // The enumerator gets a copy of the member list, so an Add during enumeration leaves the
        // enumeration as it was.
        return new Enumerator(new List<KeyValuePair<string, JsonNode>>(members));
    }

    public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JsonTextMode mode)
    {
        builder.Append('{');
        for (int i = 0; i < members.Count; i++)
        {
            if (i > 0)
            {
                builder.Append(',');
            }

            if (mode == JsonTextMode.Indent)
            {
                // Each member goes on its own line, one step deeper than the object's braces.
                builder.Append('\n').Append(' ', indent + indentStep);
            }

            WriteString(builder, members[i].Key);
            builder.Append(mode == JsonTextMode.Indent ? ": " : ":");
            // A null value is written as the JSON literal null.
            if (members[i].Value == null)
            {
                builder.Append("null");
            }
            else
            {
                members[i].Value.WriteToStringBuilder(builder, indent + indentStep, indentStep, mode);
            }
        }

        // An empty object writes "{}" with no line break inside.
        if (mode == JsonTextMode.Indent && members.Count > 0)
        {
            builder.Append('\n').Append(' ', indent);
        }

        builder.Append('}');
    }

    private int IndexOf(string key)
    {
        // Keys match case-sensitively and ordinally, and each lookup walks the whole list.
        return members.FindIndex(member => member.Key == key);
    }
}
