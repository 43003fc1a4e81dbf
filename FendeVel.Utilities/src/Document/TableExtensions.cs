/*
 * Builds Word tables with the Open XML SDK through extension methods. Get_table adds the column
 * grid and then the rows, and the row helpers append rows. The Add_Table_Cell variants set a
 * cell's width, span and vertical alignment before adding its paragraphs. Add_Paragraph justifies
 * each paragraph and writes the font_size string as a run style id on both the paragraph mark and
 * the run. Add_New_Page adds a page-break row, and TitleParagraph fills a centered title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace FendeVel.Utilities.Document
{
    public static class TableExtensions
    {
        /// <summary>
        /// Cell widths are written in dxa, twentieths of a point, so 1440 is one inch; grid column
        /// widths use the same unit.
        /// </summary>
        private const TableWidthUnitValues twu_dxa = TableWidthUnitValues.Dxa;



        /// <summary>
        /// One GridColumn is added per column, with its width in dxa from column_width; a zero or
        /// negative count gives an empty grid. Call this before adding rows, because the grid must
        /// come before the first row.
        /// </summary>
        public static Table Get_table(this Table table,  int column_count,  int[] column_width)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableGrid grid = new DocumentFormat.OpenXml.Wordprocessing.TableGrid();
            for (int i =0; i < column_count; i++)
            {
                // column_width must hold at least column_count entries or the index throws; a
                // width of 2000 is written as the string "2000".
                grid.Append(new DocumentFormat.OpenXml.Wordprocessing.GridColumn() { Width = column_width[i].ToString() });
            }
            table.Append(grid);
            return table;
        }

        public static Table Get_table(this Table table, List<TableRow> Rows)
        {
            // Rows are appended after whatever the table already holds, in list order, so this
            // overload belongs after the grid overload.
            table.Append(Rows);
            return table;
        }

        private static void Height_Row(this TableRow row, uint h)
        {
            // Val is in twentieths of a point, so 400 is 20 pt; the row properties must come
            // before the row's cells, which holds here because the row is still empty.
            row.Append(
                new DocumentFormat.OpenXml.Wordprocessing.TableRowProperties(
                    new DocumentFormat.OpenXml.Wordprocessing.TableRowHeight() { Val = h }));
        }

        /// <summary>
        /// A call with no argument binds to this overload and not the one below, because C# prefers
        /// the candidate that needs no default values.
        /// </summary>
        public static void Add_New_Empty_Row(this Table table)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableRow row = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
            table.Append(row);
        }

        public static void Add_New_Empty_Row(this Table table, uint? Height = null)
        {
            TableRow row = new TableRow();

            if (Height != null)
            {
                row.Height_Row(Height.Value);
            }

            table.Append(row);
        }

        /// <summary>
        /// The cells are appended as given, with no width, span or alignment added to them.
        /// </summary>
        public static void Add_Row(this Table table, List<TableCell> Cells)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableRow row = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
            row.Append(Cells);
            table.Append(row);
        }
        /// <summary>
        /// The ??= creates the cell's properties once and reuses them, so the width, span and
        /// alignment helpers share one element; each call appends another child, so a second call
        /// on the same cell adds a duplicate.
        /// </summary>
        private static void CellW(this TableCell cell, int w)
        {
            (cell.TableCellProperties ??= new TableCellProperties()).Append(
               new TableCellWidth() { Width = w.ToString(), Type = twu_dxa });
        }
        private static void Span(this TableCell cell, int count)
        {
            (cell.TableCellProperties ??= new TableCellProperties()).Append(
                new GridSpan() { Val = count });
        }
        private static void VerticalAlignment(this TableCell cell, TableVerticalAlignmentValues Align)
        {
            (cell.TableCellProperties ??= new TableCellProperties()).Append(
                new TableCellVerticalAlignment() { Val = Align });
        }
        public static void Add_Table_Cell(this TableRow row, int? width = null
            , string cell_text = ""
            , JustificationValues align = JustificationValues.Left
            , int span = 1, string font_size = "10", TableVerticalAlignmentValues 
            veriticalAlignment = TableVerticalAlignmentValues.Center)
        {
            TableCell cell = new TableCell();

            if (width != null)
            {
                cell.CellW( width.Value);
            }

            // Width, span and alignment are added in this order because the schema orders them
            // this way inside the cell properties; the span is written even at its default of 1.
            cell.Span(span);
            cell.VerticalAlignment(veriticalAlignment);
            // The paragraph follows the properties, which must be the cell's first child, and a
            // cell needs at least one paragraph.
            cell.Add_Paragraph(font_size, cell_text, align);
            row.Append(cell);
        }
        public static void Add_Table_Cell(this TableRow row, TableCell cell, int? width = null
, int span = 1
, TableVerticalAlignmentValues
veriticalAlignment = TableVerticalAlignmentValues.Center)
        {
            

            // The prebuilt cell keeps its content; these settings are appended to any properties
            // it already has.
            if (width != null)
            {
                cell.CellW(width.Value);
            }

            cell.Span(span);
            cell.VerticalAlignment(veriticalAlignment);
            row.Append(cell);
        }
        public static void Add_Table_Cell_Multi_Row(this TableRow row, List<TableDocument.Text_row> text_rows
            , int? width = null, int span = 1, TableVerticalAlignmentValues veriticalAlignment = TableVerticalAlignmentValues.Center)
        {
            TableCell cell = new TableCell();

            if (width != null)
            {
                cell.CellW(width.Value);
            }

            cell.Span(span);
            cell.VerticalAlignment(veriticalAlignment);

            // A null list is treated as empty; an empty list still gets one empty paragraph, since
            // every table cell must hold one.
            if (text_rows == null) text_rows = new List<TableDocument.Text_row>();
            if (text_rows.Count == 0) cell.Add_Paragraph("10");

            foreach (var t in text_rows)
            {
                // A null Text becomes empty text here, and a null Font_size falls back to "10"
                // inside Add_Paragraph.
                cell.Add_Paragraph(t.Font_size, t.Text ?? "", t.Align);
            }

            row.Append(cell);
        }

        /// <summary>
        /// The same style id goes on the paragraph mark and on the run, so both carry it; a null
        /// font_size falls back to "10" and null text gives an empty run.
        /// </summary>
        public static void Add_Paragraph(this TableCell cell
            , string font_size, string text = null, JustificationValues align = JustificationValues.Left)
        {
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties(
            new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = align },
            new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() { Val = font_size ?? "10" }
            )));
            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(
            new DocumentFormat.OpenXml.Wordprocessing.RunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() { Val = font_size ?? "10" }
            ),
            new DocumentFormat.OpenXml.Wordprocessing.Text(text ?? "")));



            cell.Append(paragraph);
        }


       

        /// <summary>
        /// Unlike the overload above, Text and Font_size are used as they stand, without the "10"
        /// or empty-text fallbacks.
        /// </summary>
        public static void Add_Paragraph(this TableCell cell, TableDocument.Text_row text_row) 
        {
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties(
            new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = text_row.Align },
            new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() {Val = text_row.Font_size }
            )));
            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(
            new DocumentFormat.OpenXml.Wordprocessing.RunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() { Val = text_row.Font_size }
            ),
            new DocumentFormat.OpenXml.Wordprocessing.Text(text_row.Text)));

            cell.Append(paragraph);
        }

        public static void Add_New_Page(this TableDocument doc)
        {
            // The break sits in its own paragraph, in a row and cell of its own since a table holds
            // only rows, so the rows appended after it start on a new page.
            doc.Append(new TableRow(new TableCell(new Paragraph(new Run(new Break() { Type = BreakValues.Page })))));
        }

        /// <summary>
        /// Expects an empty paragraph, since the properties it appends must be its first child; the
        /// text is centered and uses the fixed style id "sStyleFont".
        /// </summary>
        public static void TitleParagraph(this Paragraph paragraph, string Name)
        {

            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties(
                new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = JustificationValues.Center },
            new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() { Val = "sStyleFont" }
            )));

            paragraph.Append(new DocumentFormat.OpenXml.Wordprocessing.Run(
            new DocumentFormat.OpenXml.Wordprocessing.RunProperties(
            new DocumentFormat.OpenXml.Wordprocessing.RunStyle() { Val = "sStyleFont" }
            ),
            new DocumentFormat.OpenXml.Wordprocessing.Text(Name)));
        }
    }

}
