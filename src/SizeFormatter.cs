using System.Globalization;

/// <summary>
/// Byte counts as text in the largest binary unit that keeps the value at or above one, e.g. 1536
/// with two decimals gives "1.50 KB".
/// </summary>
public static class SizeFormatter
{
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

    public static string FormatBytes(long bytes, int decimals)
    {
        double value = bytes;
        int unit = 0;
        while (System.Math.Abs(value) >= 1024d && unit < Units.Length - 1)
        {
            value /= 1024d;
            unit++;
        }

        return value.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + Units[unit];
    }

    public static string FormatSize(long bytes, int decimals)
    {
        return FormatBytes(bytes, decimals);
    }
}
