/*
 * Builds one five-cell Word table row for a single piloting criterion of a flight report. It
 * evaluates the criterion's parameter on the report, maps the value to a category, and fills cells
 * with the row index, the formula runs, the description, the category with its value, and a
 * warning text. A NaN parameter marks the criterion as absent, so Exist returns false and GetRow
 * returns null. Category 1 is unshaded; category 2 and every other category get amber or red fill,
 * but only when the report's colorizing flag is set.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using FendeVel.Reports.Properties;

namespace FendeVel.Reports;

public sealed partial class FlightReport
{
    private static partial class Appendix2
    {

        private partial class CriteriaTable : Table
        {
            private partial class Criteria
            {
                /// <summary>
                /// Expression-bodied, so each access builds a fresh instance; an OpenXml element
                /// can have only one parent, so sharing one instance across paragraphs would fail.
                /// PPl adds left justification, while PP keeps the default. Font size 24 is in
                /// half-points, so 12 pt.
                /// </summary>
                private static ParagraphProperties PPl => new(
                new Justification
                {
                    Val = JustificationValues.Left
                },
                new ParagraphMarkRunProperties(
                    new RunStyle { Val = "fStyleFontNormal" },
                    new FontSize { Val = "24" },
                    new FontSizeComplexScript { Val = "24" },
                    new VerticalTextAlignment { Val = VerticalPositionValues.Subscript }));
                private static ParagraphProperties PP => new(
                new ParagraphMarkRunProperties(
                    new RunStyle { Val = "fStyleFontNormal" },
                    new FontSize { Val = "24" },
                    new FontSizeComplexScript { Val = "24" },
                    new VerticalTextAlignment { Val = VerticalPositionValues.Subscript }));
                /// <summary>
                /// The category delegate maps a value to 1, 2 or anything else. The criteria_format
                /// runs are kept as templates and are never attached to a document themselves.
                /// </summary>
                public Criteria(Func<FlightReport, Double> parameter, Func<Double, Int32> category, String description, String warning, params Run[] criteria_format)
                {
                    _Parameter = parameter;
                    _Category = category;
                    _Description = description;
                    _Warning = warning;
                    _CiteriaFormat = criteria_format;
                }
                /// <summary>
                /// Calls the parameter delegate again, so a caller using both Exist and GetRow
                /// evaluates it twice.
                /// </summary>
                public Boolean Exist(FlightReport report) => !Double.IsNaN(_Parameter(report));
                public TableRow? GetRow(Int32 index, FlightReport report)
                {
                    var val = _Parameter(report);
                    // NaN is the absence signal; any other value, including infinities, produces a
                    // row.
                    if (Double.IsNaN(val))
                    {
                        return null;
                    }
                    // Any result other than 1 or 2, such as 0 or 5, falls to the red branch below.
                    var cat = _Category(val);

                    // Row height is in twips, so 737 is about 0.51 inch.
                    var row = new TableRow(new TableRowProperties(new TableRowHeight { Val = 737 }));
                    row.AppendChild(new TableCell(
                        new TableCellProperties(
                            CellW(184),
                            borders,
                            new HideMark()),
                        new Paragraph(
                            new ParagraphProperties(
                                new ParagraphMarkRunProperties(RunStyle)),
                            new Run(
                                new RunProperties(RunStyle),
                                new Text(index.ToString())))));
                    // Deep clones keep the template runs unattached, so the same Criteria can
                    // build rows for many reports.
                    var format = _CiteriaFormat
                        .Select(r => r.CloneNode(true))
                        .ToArray();
                    row.AppendChild(new TableCell(
                        new TableCellProperties(
                            CellW(248),
                            borders,
                            new HideMark()),
                        new Paragraph(PP).AddChilds(format)));
                    row.AppendChild(new TableCell(
                        new TableCellProperties(
                            CellW(2153),
                            borders,
                            new HideMark()),
                        new Paragraph(
                            PPl,
                            new Run(new Text(_Description)))));

                    var colorize = report.QualityOfPilotingAppendixColorizing;
                    // Only the paragraph is shaded here. The last cell below gets the same colour
                    // on the whole cell.
                    var resultDescription = cat switch
                    {
                        1 => new Paragraph(new Run(new RunProperties(RunStyle, new Bold(), new FontSize { Val = "24" }, new FontSizeComplexScript { Val = "24" }), new Text(String.Format(Resources.Category_N, cat)))),
                        2 => new Paragraph(new ParagraphProperties(new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = colorize ? "FFC000" : "auto" }), new Run(new RunProperties(RunStyle, new Bold(), new FontSize { Val = "24" }, new FontSizeComplexScript { Val = "24" }), new Text(String.Format(Resources.Category_N, cat)))),
                        _ => new Paragraph(new ParagraphProperties(new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = colorize ? "FF0000" : "auto" }), new Run(new RunProperties(RunStyle, new Bold(), new FontSize { Val = "24" }, new FontSizeComplexScript { Val = "24" }), new Text(String.Format(Resources.Category_N, cat))))
                    };
                    var resultValue = new Paragraph(PP);
                    resultValue.AddChilds(format);
                    // "0.##" drops trailing zeros, so 3.14159 gives " = 3.14" and 2.0 gives " =
                    // 2". The decimal separator follows the current culture. Preserve keeps the
                    // leading blank that separates the value from the formula runs.
                    resultValue.AppendChild(new Run(new Text(String.Format(" = {0:0.##}", val)) { Space = SpaceProcessingModeValues.Preserve }));
                    row.AppendChild(new TableCell(new TableCellProperties(CellW(743), borders, new HideMark()), resultDescription, resultValue));

                    // The fill mirrors the category paragraph: FFC000 for category 2, FF0000 for
                    // any other category except 1, and auto when colorizing is off.
                    TableCellProperties cellProperties;
                    if (cat == 1)
                        cellProperties = new TableCellProperties(CellW(1672), borders, new HideMark());
                    else
                        cellProperties = new TableCellProperties(CellW(1672), borders,
                            new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = colorize ? (cat == 2 ? "FFC000" : "FF0000") : "auto" }, new HideMark());
                    ParagraphProperties paragraphProperties;
                    if (cat != 1)
                        paragraphProperties = PPl;
                    else
                        paragraphProperties = PP;
                    // Category 1 shows the Missing resource text in a default-aligned paragraph.
                    // Every other category shows this criterion's warning left-aligned.
                    Run warningRun;
                    if (cat != 1)
                        warningRun = new Run(new Text(_Warning));
                    else
                        warningRun = new Run(new Text(Resources.Missing));
                    row.AppendChild(new TableCell(cellProperties, new Paragraph( paragraphProperties, warningRun)));
                    return row;
                }
            }
            private partial class CriteriaSystem : IEnumerable<Criteria>
            {
                /// <summary>
                /// Holds the Criteria instances that this class exposes through
                /// IEnumerable&lt;Criteria&gt;.
                /// </summary>
                private readonly Criteria[] f_Criterias;
            }
        }
    }
}
