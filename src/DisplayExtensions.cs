using System.Globalization;

/// <summary>
/// Shows scores as whole numbers with thousands separators, 12345 as "12,345".
/// </summary>
public static class DisplayExtensions
{
    public static string ToDisplay(this float value)
    {
        return ((long)value).ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string ToDisplay(this int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
