using System;
using System.Collections.Generic;
using System.IO;
using MathCore.Annotations;

namespace FendeVel.Indication
{
    /// <summary> Словарь коротких и полных имён параметров </summary>
    public static class ParametersNameDictionary
    {
        /// <summary> Загрузка словаря из файла </summary>
        [CanBeNull]
        public static Dictionary<string ,string> Load(string FileName)
        {
            // A line is used only if it has exactly three ';' fields: the middle field supplies
            // the keys (a ',' list of short names), the last field the full name they map to.
            static bool TryParseFileStr([CanBeNull] string str, out string[] keys, out string parameter)
            {
                keys = default;
                parameter = default;
                var splitted = str?.Split(';') ?? Array.Empty<string>();
                if(splitted.Length != 3) return false;

                keys = splitted[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty middle field skips the line.
                if (keys.Length <= 0) return false;

                parameter = splitted[2];
                return true;
            }

            // Returns null, not an empty dictionary, when the file is absent.
            if(!File.Exists(FileName)) return null;

            var result = new Dictionary<string, string>();

            using var reader = File.OpenText(FileName);

            while(!reader.EndOfStream)
            {
                if(!TryParseFileStr(reader.ReadLine(), out var keys, out var parameter))
                    continue;

                // The first line that gives a key wins; later duplicates are ignored rather than
                // throwing.
                foreach(var key in keys.WhereNot(result.ContainsKey))
                    result.Add(key, parameter);
            }

            return result;
        }
    }
}
