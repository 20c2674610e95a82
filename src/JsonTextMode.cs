/// <summary>
/// How a node is written as text: on one line, or one member per line with indentation.
/// </summary>
public enum JsonTextMode
{
    Compact,
    Indent
}
