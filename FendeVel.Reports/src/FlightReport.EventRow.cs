/*
 * Builds one row of the event table in the report's first appendix, as a WordprocessingML
 * TableRow. GetEventRow puts an event's ordinal, identifier, name, begin and end time, stage name
 * and parameter text into the first seven of nine cells, and leaves the last two cells empty. The
 * nine static width fields set the cell widths in column order. They are shared by every row the
 * method builds, so changing one resizes that column in all rows. Each cell also gets the row's
 * shared borders object and a HideMark element.
 */
using System;
using System.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

using MathCore;


namespace FendeVel.Reports
{
    public sealed partial class FlightReport
    {
        #region Appendix1

        private static partial class Appendix1
        {
            private partial class EventTable : Table
            {
                /// <summary>
                /// Width of the first cell, which shows Index. The nine widths are passed to CellW
                /// in column order and add up to 4650 (50+150+1250+200+200+600+700+750+750). At
                /// 1250, the event name column takes about 27 percent of that total. Keep exactly
                /// nine fields, one for each cell built in GetEventRow.
                /// </summary>
                private static int Cell_1_Width = 50;
                /// <summary>
                /// Width of the second cell, which shows ID.
                /// </summary>
                private static int Cell_2_Width = 150;
                /// <summary>
                /// Width of the event name cell, the widest column, since it holds free text that
                /// is left-justified.
                /// </summary>
                private static int Cell_3_Width = 1250;
                /// <summary>
                /// Width of the begin time cell. It is equal to the end time cell, so the two time
                /// columns line up.
                /// </summary>
                private static int Cell_4_Width = 200;
                private static int Cell_5_Width = 200;
                /// <summary>
                /// Width of the stage name cell, the second of the three left-justified columns.
                /// </summary>
                private static int Cell_6_Width = 600;
                /// <summary>
                /// Width of the parameter cell. Text is broken after each ";", so this width limits
                /// each segment rather than the whole value.
                /// </summary>
                private static int Cell_7_Width = 700;
                /// <summary>
                /// Width of the eighth cell. It always gets an empty Paragraph with no run or
                /// style, so nothing is written there.
                /// </summary>
                private static int Cell_8_Width = 750;
                /// <summary>
                /// Width of the ninth cell. Like the eighth, it is built with only an empty
                /// Paragraph. The Paragraph is needed because a WordprocessingML table cell must
                /// contain at least one block element.
                /// </summary>
                private static int Cell_9_Width = 750;
                /// <summary>
                /// Returns a new row on each call and stores nothing. Index and ID are formatted
                /// with int.ToString, so they follow the current culture. The string arguments are
                /// placed in Text elements as given, and their format is set by the caller.
                /// ParameterValue must not be null, because Replace is called on it directly and
                /// would throw NullReferenceException. An empty ParameterValue splits into one
                /// empty string and gives a single empty Text. A trailing ";" adds an empty last
                /// line. For example, "a;b;" becomes "a;\nb;\n", splits into "a;", "b;" and "", and
                /// is written as Text "a;", Break, Text "b;", Break, Text "".
                /// </summary>
                private static TableRow GetEventRow(int Index, int ID, string EventName, string BeginTime, string EndTime, string StageName, string ParameterValue)
                {
                    // One Factory object is created for each row, and that same object is passed
                    // into all nine TableCellProperties, so every cell in the row takes its
                    // borders from it. What it produces is decided inside Factory, not here.
                    // HideMark is set on every cell. Under the WordprocessingML rules, it tells
                    // the consumer to ignore the end-of-cell mark when sizing the row. This
                    // matters most for the two empty cells, so the row height comes from the fixed
                    // 737 value and the filled cells.
                    var cell_borders = new Factory<TableCellBorders>(() => new TableCellBorders());
                    // The row height of 737 is in twentieths of a point, about 36.85 pt. Each run
                    // and each paragraph mark both use the style "fStyleFontNormal", so text and
                    // empty lines keep the normal font. Only the name, stage and parameter columns
                    // set left justification. The other cells follow the paragraph style. In the
                    // parameter column, every ";" ends a line: a break follows it, so "a;b" is
                    // written as "a;", a break, then "b".
                    return new TableRow(
                    new TableRowProperties(new TableRowHeight {Val = 737U}),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_1_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(Index.ToString())
                                )
                            )
                        )
                    ,
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_2_Width),
                            cell_borders,
                            new HideMark()
                            ),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(ID.ToString())
                                )
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_3_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph(
                            new ParagraphProperties(
                                new Justification { Val = JustificationValues.Left },
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(EventName)
                                )
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_4_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(BeginTime)
                                )
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_5_Width),
                            cell_borders,
                            new HideMark()
                            ),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(EndTime)
                                )
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_6_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph(
                            new ParagraphProperties(
                                new Justification { Val = JustificationValues.Left },
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    ),
                                new Text(StageName)
                                )
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_7_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph(
                            new ParagraphProperties(
                                new Justification { Val = JustificationValues.Left },
                                new ParagraphMarkRunProperties(new RunStyle { Val = "fStyleFontNormal" }) /// Символьные настройки параграфа
                            ),
                            new Run(
                                new RunProperties(
                                    new RunStyle { Val = "fStyleFontNormal" }
                                    )
                                ).AddChilds(ParameterValue.Replace(";", ";\n").Split('\n')
                                    .SelectMany((line, i) => i == 0 ? new OpenXmlElement[] { new Text(line) } : new OpenXmlElement[] { new Break(), new Text(line) }))
                            )
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_8_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph()
                        ),
                    new TableCell(
                        new TableCellProperties(
                            CellW(Cell_9_Width),
                            cell_borders,
                            new HideMark()
                        ),
                        new Paragraph()
                        )
                    );
                }
            }
        }

        #endregion
    }
}
