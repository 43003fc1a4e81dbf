/*
 * Reads a delimited text file as a lazy sequence of rows, each split into string values. Every
 * enumeration opens the file anew, skips the header lines and, if asked, blank lines, then parses
 * each line through Split, which honours double-quoted values. The file is closed when the
 * enumeration ends or is disposed. A string extension parses integers, with zero as the fallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FendeVel.Utilities.CSV
{
    /// <summary>Чтение файла CSV построчно: каждая строка - массив значений, индексируемый номером столбца</summary>
    public class CSV : IEnumerable<string[]>
    {
        /// <summary>Путь к файлу</summary>
        public string FileName { get; }

        /// <summary>Разделитель значений</summary>
        public char Separator { get; }

        /// <summary>Число пропускаемых строк заголовка</summary>
        public int SkipLines { get; }

        /// <summary>Обрезать пробелы по краям значений</summary>
        public bool TrimValues { get; }

        /// <summary>Пропускать пустые строки</summary>
        public bool SkipEmptyLines { get; }

        /// <summary>Кодировка файла (null - определяется по метке, иначе UTF-8)</summary>
        public Encoding Encoding { get; }

        public CSV(string FileName, char Separator = ';', int SkipLines = 1, bool TrimValues = true, bool SkipEmptyLines = true, Encoding Encoding = null)
        {
            this.FileName = FileName ?? throw new ArgumentNullException(nameof(FileName));
            this.Separator = Separator;
            this.SkipLines = SkipLines;
            this.TrimValues = TrimValues;
            this.SkipEmptyLines = SkipEmptyLines;
            this.Encoding = Encoding;
        }

        public IEnumerator<string[]> GetEnumerator()
        {
            // With no encoding given, the reader looks for a byte-order mark and falls back to
            // UTF-8.
            using (var reader = Encoding is null ? new StreamReader(FileName, true) : new StreamReader(FileName, Encoding))
            {
                // The loop stops early if the file has fewer lines than SkipLines, and the reading
                // loop below then reads nothing.
                for (var i = 0; i < SkipLines && reader.ReadLine() != null; i++) { }
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Lines that hold only whitespace count as empty.
                    if (SkipEmptyLines && string.IsNullOrWhiteSpace(line)) continue;
                    yield return Split(line);
                }
            }
        }

        /// <summary>Разбор строки: значения в двойных кавычках могут содержать разделитель, "" - кавычка</summary>
        private string[] Split(string line)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var quoted = false;
            // A quote toggles quoted mode anywhere in a value and is dropped, so a;"b;c";"x""y"
            // splits into a, b;c and x"y. Each line is parsed on its own, so a line break inside
            // quotes is not joined to the next line.
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                if (quoted)
                {
                    if (c != '"') value.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"') { value.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == Separator) { values.Add(Value(value)); value.Clear(); }
                else value.Append(c);
            }
            // The last value is always added, so "a;" gives two values and an empty line gives one
            // empty value.
            values.Add(Value(value));
            return values.ToArray();
        }

        /// <summary>
        /// Trimming happens after unquoting, so spaces inside quotes are trimmed too.
        /// </summary>
        private string Value(StringBuilder value) => TrimValues ? value.ToString().Trim() : value.ToString();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// For example, "42" gives 42, while "4.2", "" or null give 0.
    /// </summary>
    public static class CSVStringExtensions
    {
        /// <summary>Целое из строки; 0, если строка не является целым числом</summary>
        public static int ToIntSafe(this string str) => int.TryParse(str, out var result) ? result : 0;
    }
}
