/*
 * Builds one row of a Word table, through the Open XML SDK, that shows a takeoff name and value
 * beside a landing name and value. GetRow assembles five cells: takeoff label, right-aligned
 * takeoff value, an empty spacer cell, landing label and landing value. GetParagraphProperties and
 * GetRunProperties supply the formatting for some of those cells. Font sizes are given in
 * half-points, so the default of 18 renders as 9 pt. No state is shared: every call returns a
 * newly built element tree, and there is no required call order.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace FendeVel.Reports
{
    public sealed partial class FlightReport
    {
        private partial class TakeoffLandingTable : Table
        {
            /// <summary>
            /// Returns a detached row whose four strings become the Text of the label and value
            /// cells; the caller appends it to the table. Cell widths are in twentieths of a point
            /// (Dxa): 1242 + 1269 + 2495 + 1221 + 1247 = 7474, about 5.2 inches. The third cell is
            /// an empty spacer. Its right border and the fourth cell's left border draw the line
            /// that separates the takeoff half from the landing half.
            /// </summary>
            private static TableRow GetRow(string TakeoffValueName, string TakeoffValue, string LandingValueName, string LandingValue)
            {
                // The row height of 227 twips uses the AtLeast rule, so it is a minimum and the
                // row can grow if the text wraps. The first cell builds its 18 half-point run
                // formatting inline, which is equivalent to the default output of
                // GetRunProperties. The spacer's VerticalMerge has no Val, so under the OOXML
                // rules it continues a merge begun by the same cell in an earlier row. The landing
                // label paragraph has no Justification, so it keeps the default alignment. Only
                // the takeoff value paragraph sets right justification.
                return new TableRow(
                    new TableRowProperties(
                        new TableRowHeight()
                        {
                            Val = 227U,
                            HeightType = HeightRuleValues.AtLeast
                        }),
                    new TableCell(
                        new TableCellProperties(
                            new ConditionalFormatStyle()
                            {
                                Val = "001000000000",
                                FirstColumn = true
                            },
                            new TableCellWidth()
                            {
                                Width = "1242",
                                Type = TableWidthUnitValues.Dxa
                            }),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(
                                    new FontSize()
                                    {
                                        Val = "18"
                                    },
                                    new FontSizeComplexScript()
                                    {
                                        Val = "18"
                                    })),
                            new Run(
                                new RunProperties(
                                    new FontSize()
                                    {
                                        Val = "18"
                                    },
                                    new FontSizeComplexScript()
                                    {
                                        Val = "18"
                                    }),
                                new Text(TakeoffValueName)))),
                    new TableCell(
                        new TableCellProperties(
                            new TableCellWidth()
                            {
                                Width = "1269",
                                Type = TableWidthUnitValues.Dxa
                            }),
                        new Paragraph(
                            new ParagraphProperties(
                                new Justification()
                                {
                                    Val = JustificationValues.Right
                                },
                                new ConditionalFormatStyle() { Val = "000000000000" },
                                new ParagraphMarkRunProperties(
                                    new FontSize()
                                    {
                                        Val = "18"
                                    },
                                    new FontSizeComplexScript()
                                    {
                                        Val = "18"
                                    })),
                            new Run(
                                GetRunProperties(),
                                new Text(TakeoffValue)))),
                    new TableCell(
                        new TableCellProperties(
                            new TableCellWidth()
                            {
                                Width = "2495",
                                Type = TableWidthUnitValues.Dxa
                            },
                            new VerticalMerge(),
                            new TableCellBorders(
                                new RightBorder()
                                {
                                    Val = BorderValues.Single,
                                    Color = "auto",
                                    Size = 4U,
                                    Space = 0U
                                })),
                        new Paragraph(
                            new ParagraphProperties(
                                new ConditionalFormatStyle() { Val = "000000000000" }))),
                    new TableCell(
                        new TableCellProperties(
                            new TableCellWidth()
                            {
                                Width = "1221",
                                Type = TableWidthUnitValues.Dxa
                            },
                            new TableCellBorders(
                                new LeftBorder()
                                {
                                    Val = BorderValues.Single,
                                    Color = "auto",
                                    Size = 4U,
                                    Space = 0U
                                }),
                            new Shading()
                            {
                                Val = ShadingPatternValues.Clear,
                                Color = "auto",
                                Fill = "auto"
                            }),
                        new Paragraph(
                            new ParagraphProperties(
                                new ConditionalFormatStyle() { Val = "000000000000" },
                                new ParagraphMarkRunProperties(
                                    new FontSize()
                                    {
                                        Val = "18"
                                    },
                                    new FontSizeComplexScript()
                                    {
                                        Val = "18"
                                    })),
                            new Run(
                                GetRunProperties(),
                                new Text(LandingValueName)))),
                    new TableCell(
                        new TableCellProperties(
                            new ConditionalFormatStyle()
                            {
                                Val = "001000000000",
                                FirstColumn = true
                            },
                            new TableCellWidth()
                            {
                                Width = "1247",
                                Type = TableWidthUnitValues.Dxa
                            },
                            new Shading()
                            {
                                Val = ShadingPatternValues.Clear,
                                Color = "auto",
                                Fill = "auto"
                            }),
                        new Paragraph(
                            GetParagraphProperties(),
                            new Run(
                                GetRunProperties(),
                                new Text(LandingValue)))));
            }

            /// <summary>
            /// Builds paragraph properties whose ParagraphMarkRunProperties size the paragraph
            /// mark. This keeps an empty or trailing line at the same height as the text. For
            /// example, FontSize 24 writes "24" to both FontSize and FontSizeComplexScript, giving
            /// 12 pt for both Latin and complex-script text. Each call returns a new instance,
            /// because an Open XML element already attached to one parent cannot be appended to
            /// another.
            /// </summary>
            private static ParagraphProperties GetParagraphProperties(int FontSize = 18, bool IsEn_Us = false)
            {
                // The ternary picks one of two ParagraphMarkRunProperties. Both carry the same two
                // size elements, and only the IsEn_Us branch adds a Languages element tagging the
                // mark as en-US.
                return new ParagraphProperties(
                    !IsEn_Us ?
                        new ParagraphMarkRunProperties(
                            new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                            {
                                Val = FontSize.ToString()
                            },
                            new FontSizeComplexScript()
                            {
                                Val = FontSize.ToString()
                            }) :
                        new ParagraphMarkRunProperties(
                            new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                            {
                                Val = FontSize.ToString()
                            },
                            new FontSizeComplexScript()
                            {
                                Val = FontSize.ToString()
                            },
                            new Languages()
                            {
                                Val = "en-US"
                            }));
            }
            /// <summary>
            /// Builds run properties with the same size rules as GetParagraphProperties but applied
            /// to the text run itself. GetRow calls it once per cell instead of sharing a single
            /// result, since one RunProperties instance cannot belong to several runs.
            /// </summary>
            private static RunProperties GetRunProperties(int FontSize = 18, bool IsEn_Us = false)
            {
                // With the default IsEn_Us = false the run carries no language tag, so the text
                // takes whatever language the style or document default provides.
                if (!IsEn_Us)
                {
                    // Both size elements get the same value so Latin and complex-script characters
                    // render alike. The default 18 gives 9 pt.
                    return new RunProperties(
                                new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                                {
                                    Val = FontSize.ToString()
                                },
                                new FontSizeComplexScript()
                                {
                                    Val = FontSize.ToString()
                                });
                }
                // The en-US path repeats the size pair and adds Languages set to "en-US" for tools
                // that choose proofing and hyphenation by language.
                return new RunProperties(
                            new DocumentFormat.OpenXml.Wordprocessing.FontSize()
                            {
                                Val = FontSize.ToString()
                            },
                            new FontSizeComplexScript()
                            {
                                Val = FontSize.ToString()
                            },
                            new Languages()
                            {
                                Val = "en-US"
                            });
            }
        }
    }
}
