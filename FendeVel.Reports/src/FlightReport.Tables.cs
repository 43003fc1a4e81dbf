/*
 * Builds the Open XML Wordprocessing tables of a flight report as nested subclasses of the table
 * element, each with static helpers for properties, cell widths and cells. Every helper is
 * expression-bodied, so each access creates a new element that can be appended to its own parent.
 * Widths use twentieths of a point (dxa), except for ImageTable, whose cell widths are
 * percentages.
 */
using FendeVel.Database;
using System;
using System.IO.Compression;
using DocumentFormat.OpenXml;
using R = DocumentFormat.OpenXml.Drawing;
using D = DocumentFormat.OpenXml.Drawing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using P = DocumentFormat.OpenXml.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace FendeVel.Reports
{
    public sealed partial class FlightReport
    {
        public partial class ImageTable : P.Table
        {
            /// <summary>
            /// Pct widths count fiftieths of a percent, so CellW(5000) fills the row and
            /// CellW(2500) fills half of it.
            /// </summary>
            private static P.TableCellWidth CellW(int w) => new P.TableCellWidth() { Width = w.ToString(), Type = P.TableWidthUnitValues.Pct };
            private static P.GridSpan Span(int count) => new P.GridSpan() { Val = count };
            /// <summary>
            /// A single grid column as wide as c_Width, so any further columns come only from cells
            /// that span it.
            /// </summary>
            private static P.TableGrid Grid => new P.TableGrid(new P.GridColumn() { Width = c_Width.ToString() });
        }
        private class EventsTable : P.Table
        {
            public EventsTable(FlightReport report)
            {
            }
        }
        private class FaultsOverviewTable : P.Table
        {
            private const P.TableWidthUnitValues twu_dxa = P.TableWidthUnitValues.Dxa;
            /// <summary>
            /// A floating table whose horizontal position is measured from the page margin and
            /// whose vertical position is measured from the surrounding text, shifted left 185 dxa
            /// and up 741 dxa. Other floating tables may not overlap it. Fixed layout keeps the
            /// 5215 dxa width instead of resizing to fit content.
            /// </summary>
            private static P.TableProperties Properties => new P.TableProperties(
                new P.TableStyle() { Val = "fiTableforWELVOTEC" },
                new P.TablePositionProperties()
                {
                    LeftFromText = 180,
                    RightFromText = 180,
                    VerticalAnchor = P.VerticalAnchorValues.Text,
                    HorizontalAnchor = P.HorizontalAnchorValues.Margin,
                    TablePositionX = -185,
                    TablePositionY = -741,
                },
                new P.TableOverlap() { Val = P.TableOverlapValues.Never },
                new P.TableWidth() { Width = "5215", Type = twu_dxa },
                new P.TableLayout() { Type = P.TableLayoutValues.Fixed });
        }
        private class FlightResultTable : P.Table
        {
            private const P.TableWidthUnitValues c_twu_dxa = P.TableWidthUnitValues.Dxa;
            /// <summary>
            /// Font sizes are in half-points, so "20" sets 10 pt.
            /// </summary>
            private const string c_FontSize = "20";
            /// <summary>
            /// Sizing the paragraph mark also gives empty paragraphs, such as those from cell(int),
            /// the 10 pt height.
            /// </summary>
            private static P.ParagraphProperties prg_prop => new P.ParagraphProperties(new P.ParagraphMarkRunProperties(new P.FontSize() { Val = c_FontSize }, new P.FontSizeComplexScript() { Val = c_FontSize }));
            private static P.RunProperties r_prop => new P.RunProperties(new P.FontSize() { Val = c_FontSize }, new P.FontSizeComplexScript() { Val = c_FontSize });
            private static P.TableCell cell(string s, int w) => new P.TableCell(
                new P.TableCellProperties(new P.TableCellWidth() { Width = w.ToString(), Type = P.TableWidthUnitValues.Dxa }),
                new P.Paragraph(prg_prop, new P.Run(r_prop, new P.Text() { Text = s })));
            /// <summary>
            /// Creates an empty cell of width w whose paragraph still carries the 10 pt mark size.
            /// </summary>
            private static P.TableCell cell(int w) => new P.TableCell(
                new P.TableCellProperties(new P.TableCellWidth() { Width = w.ToString(), Type = P.TableWidthUnitValues.Dxa }),
                new P.Paragraph(prg_prop));
            /// <summary>
            /// 0xff is 255 dxa, about 12.75 pt. With the Exact rule, taller content is clipped
            /// instead of enlarging the row.
            /// </summary>
            private static P.TableRowHeight RowHeight => new P.TableRowHeight() { Val = 0xff, HeightType = P.HeightRuleValues.Exact };
        }
        private partial class MainTable : P.Table
        {
            /// <summary>
            /// 15840 dxa is 11 inches at 1440 dxa per inch. The indent of 288 dxa is 0.2 inch.
            /// </summary>
            private const int c_Width = 15840;
            private const int c_Idention = 288;
            /// <summary>
            /// Turns off the outer border and the inner border on every side, so the table lays out
            /// content without drawing lines.
            /// </summary>
            private static P.TableProperties Properties => new P.TableProperties(
                new P.TableStyle() { Val = "a3" },
                new P.TableWidth() { Width = c_Width.ToString(), Type = P.TableWidthUnitValues.Dxa },
                new P.TableIndentation() { Width = c_Idention, Type = P.TableWidthUnitValues.Dxa },
                new P.TableBorders(
                    new P.TopBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 },
                    new P.LeftBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 },
                    new P.BottomBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 },
                    new P.RightBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 },
                    new P.InsideHorizontalBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 },
                    new P.InsideVerticalBorder() { Val = P.BorderValues.None, Color = "auto", Size = 0, Space = 0 }),
                new P.TableLayout() { Type = P.TableLayoutValues.Fixed });
            private static P.TableCellWidth CellW(int w) => new P.TableCellWidth() { Width = w.ToString(), Type = P.TableWidthUnitValues.Dxa };
            /// <summary>
            /// Merges count adjacent grid columns into one cell.
            /// </summary>
            private static P.GridSpan Span(int count) => new P.GridSpan() { Val = count };
        }
    }
}
