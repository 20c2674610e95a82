using System.Globalization;

/// <summary>
/// Numbers as text with a fixed count of decimals.
/// </summary>
public static class NumberFormatter
{
    public static string Format(double value, int decimals)
    {
        return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
    }
}
