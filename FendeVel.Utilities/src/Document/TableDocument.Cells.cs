/*
 * Builds Open XML WordprocessingML parts for a table: cells with width, column span and vertical
 * alignment, paragraphs with justification and a run style, and page-break paragraphs. Both cell
 * builders share CellW and Span for the cell properties and hand their text to Get_Paragraph.
 * SetPackageProperties copies the instance's metadata fields onto a package's core properties, and
 * Properties builds the table-level settings. Each helper builds a new element tree on every call,
 * so one result is never shared between two parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathCore.Annotations;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Utilities.Document
{
    public partial class TableDocument : Table
    {
        /// <summary>
        /// Width is written as a string in Dxa units, twentieths of a point, so 2000 becomes
        /// "2000", which is 100 points or about 1.39 inches.
        /// </summary>
        private static TableCellWidth CellW(int w) => new TableCellWidth { Width = w.ToString(), Type = TableWidthUnitValues.Dxa };
        /// <summary>
        /// The number of grid columns the cell covers; 1 means the cell sits in a single column.
        /// </summary>
        private static GridSpan Span(int count) => new GridSpan { Val = count };

        /// <summary>
        /// The text goes through the first Get_Paragraph overload, so a null cell_text becomes an
        /// empty Text. font_size is written as a run style value on both the paragraph mark and the
        /// run.
        /// </summary>
        [NotNull]
        public static TableCell Get_Table_Cell(int width, [CanBeNull] string cell_text = "", JustificationValues align = JustificationValues.Left,
            int span = 1, string font_size = "10", TableVerticalAlignmentValues veriticalAlignment = TableVerticalAlignmentValues.Center) => new TableCell(
            new TableCellProperties(CellW(width), Span(span), new TableCellVerticalAlignment { Val = veriticalAlignment }),
            Get_Paragraph(font_size, cell_text, align));

        /// <summary>
        /// Each row becomes its own paragraph, in list order, and a null Text becomes an empty
        /// string. An empty list gives one empty paragraph, since every table cell must hold one.
        /// </summary>
        public static TableCell Get_Table_Cell_Multi_Row(int width, List<Text_row> text_rows, int span = 1, TableVerticalAlignmentValues veriticalAlignment = TableVerticalAlignmentValues.Center)
        {
            // Properties are passed to the constructor so they come before any paragraph, because
            // a cell's properties must be its first child.
            var cell = new TableCell(new TableCellProperties(CellW(width), Span(span), new TableCellVerticalAlignment { Val = veriticalAlignment }));
            foreach (var text_row in text_rows)
                cell.Append(Get_Paragraph(text_row.Font_size, text_row.Text ?? string.Empty, text_row.Align));
            if (text_rows.Count == 0) cell.Append(Get_Paragraph("10"));
            return cell;
        }

        /// <summary>
        /// A null font_size falls back to "10" for both the paragraph mark and the run, so the
        /// end-of-paragraph mark gets the same style as the text. A null text becomes an empty Text
        /// element.
        /// </summary>
        public static Paragraph Get_Paragraph([CanBeNull] string font_size, [CanBeNull] string text = null,
            JustificationValues align = JustificationValues.Left) => new Paragraph(
            new ParagraphProperties(
                new Justification
                {
                    Val = align
                },
                new ParagraphMarkRunProperties(
                    new RunStyle
                    {
                        Val = font_size ?? "10"
                    })),
            new Run(
                new RunProperties(
                    new RunStyle
                    {
                        Val = font_size ?? "10"
                    }),
                new Text(text ?? string.Empty)));

        /// <summary>
        /// Unlike the other overload, this one passes Font_size and Text through as they are, with
        /// no fallback values. Get_Table_Cell_Multi_Row uses the other overload so it can replace a
        /// null Text with an empty string.
        /// </summary>
        public static Paragraph Get_Paragraph(Text_row text_row) => new Paragraph(
            new ParagraphProperties(
                new Justification
                {
                    Val = text_row.Align
                },
                new ParagraphMarkRunProperties(
                    new RunStyle
                    {
                        Val = text_row.Font_size
                    })),
            new Run(
                new RunProperties(
                    new RunStyle
                    {
                        Val = text_row.Font_size
                    }),
                new Text(text_row.Text)));

        /// <summary>
        /// An otherwise empty paragraph holding a single page-break run, so the content that
        /// follows starts on a new page.
        /// </summary>
        public static Paragraph New_Page() => new Paragraph(
            new Run(
                new Break
                {
                    Type = BreakValues.Page
                }));

        /// <summary>
        /// Overwrites each listed core property of the given package with the matching field of
        /// this instance. The revision number is stored as its string form.
        /// </summary>
        private void SetPackageProperties(OpenXmlPackage Document)
        {
            Document.PackageProperties.Creator = _Creator;
            Document.PackageProperties.Title = _Title;
            Document.PackageProperties.Subject = _Subject;
            Document.PackageProperties.Keywords = _Keywords;
            Document.PackageProperties.Description = _Description;
            Document.PackageProperties.Revision = _Revision.ToString();
            Document.PackageProperties.Created = _Created;
            Document.PackageProperties.Modified = _Modified;
            Document.PackageProperties.LastModifiedBy = _LastModifedBy;
        }

        /// <summary>
        /// Because this is an expression-bodied static property, every read builds a new
        /// TableProperties. The style is referenced by the id "a3", and width and indent come from
        /// c_Width and c_Idention in Dxa. All six borders are None with zero size and spacing, so
        /// neither the outer edges nor the inner grid lines are drawn. Fixed layout keeps the
        /// column widths as given instead of resizing them to fit the content.
        /// </summary>
        private static TableProperties Properties => new TableProperties(
            new TableStyle { Val = "a3" },
            new TableWidth { Width = c_Width.ToString(), Type = TableWidthUnitValues.Dxa },
            new TableIndentation { Width = c_Idention, Type = TableWidthUnitValues.Dxa },
            new TableBorders
            {
                TopBorder = new TopBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                },
                LeftBorder = new LeftBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                },
                BottomBorder = new BottomBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                },
                RightBorder = new RightBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                },
                InsideHorizontalBorder = new InsideHorizontalBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                },
                InsideVerticalBorder = new InsideVerticalBorder
                {
                    Val = BorderValues.None,
                    Color = "auto",
                    Size = 0U,
                    Space = 0U
                }
            },
            new TableLayout { Type = TableLayoutValues.Fixed });
    }
}
