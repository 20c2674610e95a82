using System;
using System.Globalization;
using System.Text;

/// <summary>
/// A JSON number; a whole number is kept as a long, so sizes past 2^53 read back exactly.
/// </summary>
public class JsonNumber : JsonNode
{
    private readonly long integer;

    private readonly double number;

    private readonly bool isInteger;

    public JsonNumber(long value)
    {
        integer = value;
        number = value;
        isInteger = true;
    }

    /// <summary>
    /// isInteger stays false, so Value writes the double in round-trip form, and AsLong answers the
    /// truncated value: 2.7 gives 2.
    /// </summary>
    public JsonNumber(double value)
    {
        integer = (long)value;
        number = value;
    }

    internal static JsonNumber FromText(string text)
    {
        long integer;
        // Whole text within long range stays exact, e.g. "12345678901234567"; a fraction, an
        // exponent or a larger value falls through to double.
        if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
        {
            return new JsonNumber(integer);
        }

        double number;
        if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return new JsonNumber(number);
        }

        throw new FormatException("Bad JSON value '" + text + "'");
    }

    public override string Value
    {
        get { return isInteger ? integer.ToString(CultureInfo.InvariantCulture) : number.ToString("R", CultureInfo.InvariantCulture); }
    }

    public override long AsLong
    {
        get { return integer; }
    }

    public override void WriteToStringBuilder(StringBuilder builder, int indent, int indentStep, JsonTextMode mode)
    {
        builder.Append(Value);
    }
}
