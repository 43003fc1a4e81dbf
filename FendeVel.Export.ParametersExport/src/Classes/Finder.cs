using System;
using System.Text.RegularExpressions;

namespace FendeVel.Export.Classes
{
    /// <summary>Поиск строк</summary>
    public static class Finder
    {
        /// <summary>Поиск по регулярному выражению</summary>
        public static class Regular
        {
            /// <summary>
            /// Есть ли в тексте совпадение с шаблоном (регулярным выражением). Шаблон, не являющийся
            /// правильным регулярным выражением (например, набираемый "("), ищется как обычная подстрока
            /// </summary>
            public static bool FindString(string Pattern, string Text)
            {
                if (string.IsNullOrEmpty(Pattern)) return true;
                if (Text is null) return false;
                try
                {
                    return Regex.IsMatch(Text, Pattern, RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100));
                }
                catch (ArgumentException)
                {
                    return Text.IndexOf(Pattern, StringComparison.Ordinal) >= 0;
                }
                catch (RegexMatchTimeoutException)
                {
                    return Text.IndexOf(Pattern, StringComparison.Ordinal) >= 0;
                }
            }
        }
    }
}
