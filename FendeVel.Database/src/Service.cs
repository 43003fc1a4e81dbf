/*
 * Turns strings into doubles, accepting either '.' or ',' as the decimal mark whatever the current
 * culture.
 */
using System.Globalization;

namespace FendeVel.Database
{
    internal static class Service
    {
        public static bool IsValidDouble(this string str) => double.TryParse(HandleDecimalSeparator(str), out _);

        /// <summary>
        /// Returns 0 when parsing fails, so invalid text cannot be told apart from a real zero.
        /// </summary>
        public static double ToDoubleSafe(this string str) => double.TryParse(HandleDecimalSeparator(str), out var res) ? res : 0;

        private static string HandleDecimalSeparator(string str)
        {
            var separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return str
               .Trim()
               .Replace(".", separator)
               .Replace(",", separator);
        }
    }
}
