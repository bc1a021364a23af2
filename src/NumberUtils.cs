/*
 * Parses strings into nullable numbers, returning the supplied default (null unless given) when
 * the input is null or does not parse under the current culture.
 */
namespace GALREVAN.Framework.Common;
public static class NumberUtils
{
    public static double? Parse(string input, double? defaultValue = null)
    {
        double? result = defaultValue;
        if (double.TryParse(input, out double parsedValue))
        {
            result = parsedValue;
        }
        return result;
    }

    public static int? ParseInt(string input, int? defaultValue = null)
    {
        int? result = defaultValue;
        if (int.TryParse(input, out int parsedValue))
        {
            result = parsedValue;
        }

        return result;
    }
}
