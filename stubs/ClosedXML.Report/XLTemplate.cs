// Stand-in for the ClosedXML.Report package (not served here): XLTemplate fills an .xlsx template through
// ClosedXML. Cells hold expressions in double braces: {{Name}} or {{Name.Sub}} take the value of the variable's
// property; a workbook named range whose name is a list property of the
// variable is repeated once per item, its first row the template row, with {{item.Name}} for the item's
// properties. A cell that holds a single expression gets the typed value; other cells get text. An expression
// that cannot be evaluated gives an empty text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace ClosedXML.Report
{
    public class XLTemplate
    {
        private static readonly Regex __Expression = new(@"\{\{\s*([^{}]+?)\s*\}\}", RegexOptions.Compiled);

        private readonly XLWorkbook _Workbook;
        private readonly List<object> _Objects = new();

        public XLTemplate(string file)
        {
            if (!File.Exists(file)) throw new FileNotFoundException("Template not found", file);
            _Workbook = new XLWorkbook(file);
        }

        /// <summary>Adds an object whose public properties become variables</summary>
        public void AddVariable(object value)
        {
            if (value is null) throw new ArgumentNullException(nameof(value));
            _Objects.Add(value);
        }

        /// <summary>
        /// Returns nothing here, whereas ClosedXML.Report's Generate returns an XLGenerateResult
        /// that lists parsing errors.
        /// </summary>
        public void Generate()
        {
            foreach (var named in _Workbook.NamedRanges.Concat(_Workbook.Worksheets.SelectMany(sheet => sheet.NamedRanges)).ToArray())
                if (TryGetValue(named.Name, out var list) && list is IEnumerable items and not string)
                    foreach (var range in named.Ranges.ToArray())
                        FillList(range, items.Cast<object>().ToArray());

            foreach (var sheet in _Workbook.Worksheets)
                foreach (var cell in sheet.CellsUsed().ToArray())
                    Substitute(cell, null);
        }

        public void SaveAs(string file) => _Workbook.SaveAs(file);

        /// <summary>
        /// Only the first row of the named range is used as the template row and repeated.
        /// ClosedXML.Report instead treats the last row of a list range as a service row.
        /// </summary>
        private void FillList(IXLRange range, object[] items)
        {
            var sheet = range.Worksheet;
            var first_row = range.RangeAddress.FirstAddress.RowNumber;
            var first_col = range.RangeAddress.FirstAddress.ColumnNumber;
            var last_col = range.RangeAddress.LastAddress.ColumnNumber;
            var template = sheet.Range(first_row, first_col, first_row, last_col);
            if (items.Length == 0)
            {
                template.Clear(XLClearOptions.Contents);
                return;
            }
            if (items.Length > 1)
                sheet.Row(first_row).InsertRowsBelow(items.Length - 1);
            for (var i = 1; i < items.Length; i++)
                template.CopyTo(sheet.Cell(first_row + i, first_col));
            for (var i = 0; i < items.Length; i++)
                foreach (var cell in sheet.Range(first_row + i, first_col, first_row + i, last_col).CellsUsed().ToArray())
                    Substitute(cell, items[i]);
        }

        private void Substitute(IXLCell cell, object item)
        {
            if (cell.DataType != XLDataType.Text) return;
            var text = cell.GetString();
            if (!text.Contains("{{")) return;
            var matches = __Expression.Matches(text);
            if (matches.Count == 0) return;

            // Only a dotted path of public properties is evaluated here. ClosedXML.Report
            // evaluates full expressions inside the braces, such as arithmetic or method calls.
            object Evaluate(string expression)
            {
                var parts = expression.Split('.');
                object value;
                int start;
                if (parts[0] == "item")
                {
                    if (item is null) return null; // outside a list: left for the list's own pass
                    value = item;
                    start = 1;
                }
                else
                {
                    if (!TryGetValue(parts[0], out value)) return string.Empty;
                    start = 1;
                }
                for (var i = start; i < parts.Length && value != null; i++)
                {
                    var property = value.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
                    if (property is null) return string.Empty;
                    value = property.GetValue(value);
                }
                return value;
            }

            if (matches.Count == 1 && matches[0].Value == text.Trim())
            {
                var expression = matches[0].Groups[1].Value;
                if (item is null && expression.StartsWith("item.")) return;
                SetTyped(cell, Evaluate(expression));
                return;
            }

            var result = __Expression.Replace(text, m =>
            {
                if (item is null && m.Groups[1].Value.StartsWith("item.")) return m.Value;
                return Convert.ToString(Evaluate(m.Groups[1].Value), CultureInfo.CurrentCulture);
            });
            cell.SetValue(result);
        }

        private static void SetTyped(IXLCell cell, object value)
        {
            switch (value)
            {
                case null: cell.Clear(XLClearOptions.Contents); break;
                case DateTime d: cell.SetValue(d); break;
                case TimeSpan t: cell.SetValue(t); break;
                case bool b: cell.SetValue(b); break;
                case string s: cell.SetValue(s); break;
                case Enum e: cell.SetValue(e.ToString()); break;
                case IConvertible c when value is byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    cell.SetValue(c.ToDouble(CultureInfo.InvariantCulture)); break;
                default: cell.SetValue(value.ToString()); break;
            }
        }

        private bool TryGetValue(string name, out object value)
        {
            foreach (var obj in _Objects)
            {
                var property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property is null) continue;
                value = property.GetValue(obj);
                return true;
            }
            value = null;
            return false;
        }
    }
}
