/*
 * Builds the flight summary as a Word table with two rows: a header of localized column labels and
 * one row of values taken from the report. The constructor appends the table properties, the
 * column grid and then both rows to this element, in the order the WordprocessingML schema
 * expects. GetRow turns six strings into a row of six cells, each with a fixed width and 10-point
 * text. It tells the header row from the data row only by comparing its first argument with the
 * localized label for the board number. GetParagraphMarkRunProperties supplies the matching font
 * size for each cell's paragraph mark.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using MathCore;
using MathCore.Annotations;
using System;
using System.Linq;

namespace FendeVel.Reports
{
    public sealed partial class FlightReport
    {
        /// <summary>Таблица данных полёта</summary>
        private class ReviewTable : Table
        {
            /// <summary>Создать таблицу с данными полёта</summary>
            /// <param name="report">Отчёт о полёте</param>
            public ReviewTable(FlightReport report)
            {
                #region Таблица

                #region Стиль таблицы

                // Table properties go first because the WordprocessingML schema wants tblPr before
                // tblGrid and the rows. This is why the order of the Append calls matters. The
                // style is referenced by its id only, so the document's style part must define
                // "fTableforWELVOTEC" for its look to apply. Width is in dxa, which is twentieths of a
                // point: 9900 dxa = 495 pt, about 6.9 inches.
                var tableProperties = new TableProperties(new TableStyle { Val = "fTableforWELVOTEC" },       //Стиль
                                                          new TableWidth                               //Размер
                                                          {
                                                              Width = "9900",
                                                              Type = TableWidthUnitValues.Dxa
                                                          });
                // The grid appended next lists six column widths in dxa, and GetRow repeats the
                // same six values, in the same order, as the cell widths of every row. Changing or
                // adding a column therefore means editing both lists together, and the number of
                // GetRow parameters as well. Otherwise grid and cells disagree, and Word resolves
                // the conflict by its own layout.
                Append(tableProperties);

                #endregion

                //Ширины колонок
                Append(new TableGrid(new[] { 1255, 1692, 1363, 1728, 1512, 2000 }
                    .Select(w => new GridColumn { Width = w.ToString() })));

                #endregion

                // The header row passes the localized labels as they are, except the last cell,
                // which joins the commander abbreviation and the copilot label with " / " to match
                // the data row below. GetRow marks a row as the table's first row when its first
                // argument equals Resources.BortNo. In that case it writes the twelve-character
                // cnfStyle value "100000000000" and sets FirstRow, so the table style's header
                // formatting applies to this row. Every other row gets "000000000000". Each row
                // has a minimum height of 255 twentieths of a point (12.75 pt) with rule AtLeast,
                // so it can grow taller when its text wraps.
                Append(GetRow(FendeVel.Reports.Properties.Resources.BortNo,
                    FendeVel.Reports.Properties.Resources.FlightNo,
                    FendeVel.Reports.Properties.Resources.Date,
                    FendeVel.Reports.Properties.Resources.Airport_TakeoffLanding_reduction,
                    FendeVel.Reports.Properties.Resources.CourseTakeoffLanding_reduction,
                    FendeVel.Reports.Properties.Resources.AircraftCommander_reduction + " / " + FendeVel.Reports.Properties.Resources.Copilot));

                // The data row uses the report's values in the same column order as the header.
                // GetRow takes only strings, so each of these members, including FlightDate,
                // reaches the cell as text already formatted by the report. The crew cell is built
                // by string concatenation, where a null operand counts as empty. For example,
                // Commander "Ivanov" with a null Copilot produces "Ivanov / ".
                Append(GetRow(report.AirplaneID, report.FlightNo, report.FlightDate, report.ApTakeoffLeading, report.Course,report.Commander + " / " + report.Copilot));
            }

            /// <summary>
            /// Size is given in half-points, as FontSize and FontSizeComplexScript expect, so the
            /// default 20 means 10 pt and 24 would mean 12 pt. The complex-script size is set as
            /// well so that text in scripts handled by the complex-script properties shows at the
            /// same size. These properties format only the paragraph mark. The run inside each cell
            /// sets its own size of "20" separately, so changing the default here does not resize
            /// the cell text; both places must change together. GetRow calls this helper once per
            /// cell with the default value, and each call returns a new element, because an OpenXml
            /// element can have only one parent.
            /// </summary>
            private static ParagraphMarkRunProperties GetParagraphMarkRunProperties(int Size = 20) => new ParagraphMarkRunProperties
                                                                                                      {
                                                                                                          new FontSize { Val = Size.ToString() },
                                                                                                          new FontSizeComplexScript { Val = Size.ToString() }
                                                                                                      };

            /// <summary>Получить строку</summary>
            /// <param name="BortN">Номер борта</param>
            /// <param name="FlightN">Номер полёта</param>
            /// <param name="Date">Дата</param>
            /// <param name="TakeoffLanding">Аэропорт взлёта/посадки</param>
            /// <param name="Cource">Курс</param>
            /// <param name="Pilots">Экипаж</param>
            /// <returns>Строка таблицы</returns>
            private TableRow GetRow([NotNull] string BortN, [NotNull] string FlightN, [NotNull] string Date, [NotNull] string TakeoffLanding, [NotNull] string Cource, [NotNull] string Pilots) => new TableRow
                                                                                                                                                                                                    {
                                                                                                                                                                                                        new TableRowProperties { new ConditionalFormatStyle         {Val = BortN == FendeVel.Reports.Properties.Resources.BortNo ? "100000000000" : "000000000000", FirstRow = BortN == FendeVel.Reports.Properties.Resources.BortNo },
                                                                                                                                                                                                                                 new TableRowHeight { Val = 255U, HeightType = HeightRuleValues.AtLeast }},
                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 1255.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties(GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                            new Text(BortN)))},

                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 1692.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties (GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                            new Text(FlightN)))},

                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 1363.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties(GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                            new Text(Date)))},

                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 1728.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties(GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                                            new Text(TakeoffLanding)))},

                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 1512.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties(GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                            new Text(Cource)))},

                                                                                                                                                                                                        new TableCell{new TableCellProperties(new TableCellWidth {Width = 2000.ToString(), Type = TableWidthUnitValues.Dxa }),
                                                                                                                                                                                                                      new Paragraph(new ParagraphProperties(GetParagraphMarkRunProperties()),
                                                                                                                                                                                                                                    new Run(new RunProperties(new FontSize { Val = "20" }, new FontSizeComplexScript { Val = "20" }),
                                                                                                                                                                                                                                            new Text(Pilots)))}
                                                                                                                                                                                                    };
        }
    }
}
