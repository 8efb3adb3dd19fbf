/*
 * Culture-independent date parsing and formatting with an explicit format string. With
 * RoundtripKind, a Z or an offset in the text sets the Kind, and text that does not match the
 * format throws FormatException.
 */
using System;
using System.Globalization;

namespace Assets.utils
{
    public static class DateTimeUtils
    {
        public static DateTime Parse(string value, string format)
        {
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static string Stringify(DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
