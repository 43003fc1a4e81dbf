// Stand-in for the OpenXmlEx package (EasyWriter): writes an .xlsx workbook row by row through
// DocumentFormat.OpenXml's OpenXmlWriter. Sheets, column widths, outline settings, rows, cells (text as
// inline strings, numbers as numbers) and an autofilter per sheet; styles come from OpenXmlExStyles.
using System;
using System.Collections.Generic;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using OpenXmlEx.Styles;
using OpenXmlEx.SubClasses;

namespace OpenXmlEx
{
    public class EasyWriter : IDisposable
    {
        private readonly SpreadsheetDocument _Document;
        private readonly WorkbookPart _WorkbookPart;
        private readonly List<Sheet> _Sheets = new List<Sheet>();
        private readonly List<DefinedName> _FilterNames = new List<DefinedName>();

        private WorksheetPart _SheetPart;
        private OpenXmlWriter _Writer;
        private string _SheetName;
        private bool _SheetDataStarted;
        private bool _Grouping;
        private Columns _Columns;
        private AutoFilter _Filter;
        private uint? _OpenRow;
        private bool _Disposed;

        public EasyWriter(string FilePath, OpenXmlExStyles Styles)
        {
            _Document = SpreadsheetDocument.Create(FilePath, SpreadsheetDocumentType.Workbook);
            _WorkbookPart = _Document.AddWorkbookPart();
            var styles_part = _WorkbookPart.AddNewPart<WorkbookStylesPart>();
            styles_part.Stylesheet = (Styles ?? new OpenXmlExStyles(null)).CreateStylesheet();
            styles_part.Stylesheet.Save();
        }

        /// <summary>Closes the current sheet and starts a new one</summary>
        public void AddNewSheet(string SheetName)
        {
            CloseSheet();
            _SheetPart = _WorkbookPart.AddNewPart<WorksheetPart>();
            _Writer = OpenXmlWriter.Create(_SheetPart);
            _SheetName = SheetName;
            _SheetDataStarted = false;
            _Grouping = false;
            _Columns = null;
            _Filter = null;
            _OpenRow = null;
        }

        /// <summary>Outline groups of the sheet have their summary row above and left</summary>
        public void SetGrouping()
        {
            CheckHead(nameof(SetGrouping));
            _Grouping = true;
        }

        /// <summary>Widths of column ranges of the current sheet</summary>
        public void SetWidth(IEnumerable<WidthOpenXmlEx> Widths)
        {
            CheckHead(nameof(SetWidth));
            _Columns = new Columns();
            foreach (var w in Widths)
                _Columns.AppendChild(new Column { Min = w.First, Max = w.Last, Width = w.Width, CustomWidth = true });
            if (!_Columns.HasChildren) _Columns = null;
        }

        /// <summary>Opens a row (an open row is closed first); isHeader has no effect on the written row</summary>
        public void AddRow(uint Row, uint level = 0, bool collapsed = false, bool customHeight = false, bool isHeader = false)
        {
            if (_OpenRow == Row) return;
            StartSheetData();
            if (_OpenRow != null) _Writer.WriteEndElement();
            var row = new Row { RowIndex = Row };
            if (level > 0) row.OutlineLevel = (byte)level;
            if (collapsed) row.Collapsed = true;
            if (customHeight) row.CustomHeight = true;
            _Writer.WriteStartElement(row);
            _OpenRow = Row;
        }

        /// <summary>Closes the row if it is open</summary>
        public void CloseRow(uint Row)
        {
            if (_OpenRow != Row) return;
            _Writer.WriteEndElement();
            _OpenRow = null;
        }

        /// <summary>Writes a cell into its row (opening the row if it is not open)</summary>
        public void AddCell(string Text, uint Column, uint Row, uint StyleIndex = 0, CellValues Type = CellValues.String)
        {
            if (_OpenRow != Row) AddRow(Row);
            var cell = new Cell { CellReference = GetColumnName(Column) + Row.ToString(CultureInfo.InvariantCulture) };
            if (StyleIndex != 0) cell.StyleIndex = StyleIndex;
            if (!string.IsNullOrEmpty(Text))
                if (Type == CellValues.String || Type == CellValues.InlineString || Type == CellValues.SharedString)
                {
                    cell.DataType = CellValues.InlineString;
                    cell.InlineString = new InlineString(new Text(Text) { Space = SpaceProcessingModeValues.Preserve });
                }
                else
                {
                    cell.DataType = Type;
                    cell.CellValue = new CellValue(Text);
                }
            _Writer.WriteElement(cell);
        }

        /// <summary>Autofilter of the current sheet over columns FirstColumn..LastColumn, rows FirstRow..LastRow</summary>
        /// <remarks>The Style of the filter row is taken from the cells already written into it.</remarks>
        public void SetFilter(uint FirstColumn, uint LastColumn, uint FirstRow, uint? LastRow = null, uint Style = 0)
        {
            var reference = $"{GetColumnName(FirstColumn)}{FirstRow}:{GetColumnName(LastColumn)}{LastRow ?? FirstRow}";
            _Filter = new AutoFilter { Reference = reference };
            _FilterNames.RemoveAll(n => n.LocalSheetId == (uint)_Sheets.Count);
            _FilterNames.Add(new DefinedName($"'{_SheetName.Replace("'", "''")}'!${GetColumnName(FirstColumn)}${FirstRow}:${GetColumnName(LastColumn)}${LastRow ?? FirstRow}")
            {
                Name = "_xlnm._FilterDatabase", LocalSheetId = (uint)_Sheets.Count, Hidden = true
            });
        }

        /// <summary>Column letters: 1 - A, 27 - AA</summary>
        private static string GetColumnName(uint Column)
        {
            var name = string.Empty;
            while (Column > 0)
            {
                var m = (Column - 1) % 26;
                name = (char)('A' + m) + name;
                Column = (Column - m) / 26;
            }
            return name;
        }

        private void CheckHead(string Method)
        {
            if (_Writer is null) throw new InvalidOperationException($"{Method}: no sheet, call AddNewSheet first");
            if (_SheetDataStarted) throw new InvalidOperationException($"{Method} must be called before the first row of the sheet");
        }

        private void StartSheetData()
        {
            if (_Writer is null) throw new InvalidOperationException("No sheet, call AddNewSheet first");
            if (_SheetDataStarted) return;
            _Writer.WriteStartElement(new Worksheet());
            if (_Grouping)
                _Writer.WriteElement(new SheetProperties(new OutlineProperties { SummaryBelow = false, SummaryRight = false }));
            if (_Columns != null) _Writer.WriteElement(_Columns);
            _Writer.WriteStartElement(new SheetData());
            _SheetDataStarted = true;
        }

        private void CloseSheet()
        {
            if (_Writer is null) return;
            StartSheetData();
            if (_OpenRow != null) _Writer.WriteEndElement();
            _OpenRow = null;
            _Writer.WriteEndElement(); // sheetData
            if (_Filter != null) _Writer.WriteElement(_Filter);
            _Writer.WriteEndElement(); // worksheet
            _Writer.Close();
            _Writer = null;
            _Sheets.Add(new Sheet
            {
                Name = _SheetName,
                SheetId = (uint)_Sheets.Count + 1,
                Id = _WorkbookPart.GetIdOfPart(_SheetPart)
            });
            _SheetPart = null;
        }

        public void Dispose()
        {
            if (_Disposed) return;
            _Disposed = true;
            CloseSheet();
            var workbook = new Workbook();
            workbook.AppendChild(new Sheets(_Sheets));
            if (_FilterNames.Count > 0) workbook.AppendChild(new DefinedNames(_FilterNames));
            _WorkbookPart.Workbook = workbook;
            workbook.Save();
            _Document.Dispose();
        }
    }
}
