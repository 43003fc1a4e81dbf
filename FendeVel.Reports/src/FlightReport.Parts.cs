/*
 * Builds the flight express-analysis report as a Word package with the Open XML SDK. The caller
 * fills in the report's data properties. Save creates the file, CreateParts adds the main document
 * and its supporting parts under fixed relationship ids, and CreateDocument wraps the body
 * returned by GetDocumentBody. Each nested table class builds its properties, grid and rows from
 * the report's values in its constructor, so a table reflects the data as it was when the table
 * was built. A NaN criterion value marks a criterion that is not assessed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using FendeVel.Database.DataBase;
using FendeVel.Reports.Properties;
using TableDocument = FendeVel.Utilities.Document.TableDocument;

namespace FendeVel.Reports
{
    /// <summary>
    /// The members the other FlightReport files call: the report data, the document properties, the
    /// tables' constructors and the package builder that writes the .docx.
    /// </summary>
    public sealed partial class FlightReport
    {
        public FlightReport() { }

        #region Данные отчёта

        /// <summary>Бортовой номер</summary>
        public string AirplaneID { get; set; }
        /// <summary>Номер рейса</summary>
        public string FlightNo { get; set; }
        /// <summary>Дата полёта</summary>
        public string FlightDate { get; set; }
        /// <summary>Аэропорты взлёта/посадки</summary>
        public string ApTakeoffLeading { get; set; }
        /// <summary>Курсы взлёта/посадки</summary>
        public string Course { get; set; }
        /// <summary>Командир воздушного судна</summary>
        public string Commander { get; set; }
        /// <summary>Второй пилот</summary>
        public string Copilot { get; set; }

        /// <summary>Включать приложение с оценкой качества пилотирования</summary>
        public bool QualityOfPilotingAppendix { get; set; }
        /// <summary>Выделять цветом категории 2 и 3 в приложении оценки качества пилотирования</summary>
        public bool QualityOfPilotingAppendixColorizing { get; set; }

        // Критерии качества пилотирования: NaN - критерий не оценивается
        public double LandingAirTrajectoryLength { get; set; } = double.NaN;
        public double GlideslopeMax { get; set; } = double.NaN;
        public double LocalizerDeviationMax { get; set; } = double.NaN;
        public double DelayTouchTheNoseGear { get; set; } = double.NaN;
        public double Vpr50 { get; set; } = double.NaN;
        public double Vref0 { get; set; } = double.NaN;
        public double Vpr0 { get; set; } = double.NaN;
        public double Ny_max { get; set; } = double.NaN;
        public double PitchAngle_max { get; set; } = double.NaN;
        public double RollAngle_max { get; set; } = double.NaN;

        #endregion

        #region Свойства документа

        /// <summary>
        /// These document property defaults are set per instance when the report is constructed,
        /// and the creator and the last editor both start as the current user.
        /// </summary>
        private string _Creator = GetCurrentUser();
        private string _Title = "Экспресс-анализ полёта";
        private string _Subject = "";
        private string _Keywords = "";
        private string _Description = "";
        private string _LastModifedBy = GetCurrentUser();
        private int _Revision = 1;
        /// <summary>
        /// Created and Modified each read the clock separately, so they can differ by the time that
        /// passes between the two initialisers.
        /// </summary>
        private DateTime? _Created = DateTime.Now;
        private DateTime? _Modified = DateTime.Now;

        #endregion

        #region Сохранение документа

        /// <summary>Сохранение отчёта в файл .docx</summary>
        /// <param name="FilePath">Путь к создаваемому файлу</param>
        public FileInfo Save(string FilePath)
        {
            // Disposing the package at the end of the using block writes the parts to FilePath, so
            // the FileInfo below describes the finished file.
            using (var doc = WordprocessingDocument.Create(FilePath, WordprocessingDocumentType.Document))
            {
                CreateParts(doc);
            }

            return new FileInfo(FilePath);
        }

        /// <summary>
        /// The relationship ids are the ones the body names: rId10 the footer, rId6 the logo, rId9 the
        /// graph; rId7 and rId8 hold the takeoff and landing pictures.
        /// </summary>
        private void CreateParts(WordprocessingDocument doc)
        {
            // The SDK picks the relationship id for the main document part. The ids added to it
            // below are fixed because the document body refers to them by value.
            var main_part = doc.AddMainDocumentPart();
            main_part.Document = CreateDocument();
            main_part.AddNewPart<WebSettingsPart>("rId3").WebSettings = GetWebSettings();
            main_part.AddNewPart<ThemePart>("rId12").Theme = GetTheme();
            main_part.AddNewPart<DocumentSettingsPart>("rId2").Settings = TableDocument.GenerateDocumentSettingsPartContent();
            main_part.AddNewPart<StyleDefinitionsPart>("rId1").Styles = GetStyles();
            main_part.AddNewPart<FontTablePart>("rId11").Fonts = TableDocument.GetFonts();
            main_part.AddNewPart<EndnotesPart>("rId5").Endnotes = GetEndnotes();
            // The footer text joins the aircraft number, flight number and date with spaces. A
            // null property interpolates as an empty string, so AirplaneID "A1" with a null
            // FlightNo gives "A1  " followed by the date.
            main_part.AddNewPart<FooterPart>("rId10").Footer = TableDocument.GetFooter($"{AirplaneID} {FlightNo} {FlightDate}");
            main_part.AddNewPart<FootnotesPart>("rId4").Footnotes = GetFootnotes();
            GenerateLogoImagePartContent(main_part.AddNewPart<ImagePart>("image/png", "rId6"));
            GenerateTakeoffImagePartContent(main_part.AddNewPart<ImagePart>("image/png", "rId7"));
            GenerateLandingImagePartContent(main_part.AddNewPart<ImagePart>("image/png", "rId8"));
            GenerateGraphImagePartContent(main_part.AddNewPart<ImagePart>("image/png", "rId9"));
            // Package-level relationships are scoped apart from the main part's, so rId2 and rId3
            // here do not clash with the settings and web settings parts above.
            GenerateThumbnailPartContent(doc.AddNewPart<ThumbnailPart>("image/png", "rId2"));
            doc.AddNewPart<ExtendedFilePropertiesPart>("rId3").Properties = GetFileProperties();
            SetPackageProperties(doc);
        }

        private Document CreateDocument()
        {
            // The Ignorable list lets a consumer that does not know the w14, w15 and wp14
            // namespaces skip their markup instead of rejecting the file. The namespaces are added
            // to the same element before the body is appended.
            var doc = new Document { MCAttributes = new MarkupCompatibilityAttributes { Ignorable = "w14 w15 wp14" } };
            TableDocument.AddNamespacesToDocument(doc);
            doc.Append(GetDocumentBody());
            return doc;
        }

        /// <summary>The table builder's styles plus the ones the report names</summary>
        private static Styles GetStyles()
        {
            // This starts from the shared table builder's style set and appends the styles that
            // the report body and tables refer to by id.
            var styles = TableDocument.GetStyles();
            // Font sizes are in half-points, so "24" is 12 pt and the footer's "16" is 8 pt. Of
            // the three table styles, only fiTableforWELVOTEC has no borders.
            styles.Append(
                TableDocument.GetCharacterStyle("fStyleFontNormal", "fStyleFontNormal", "24"),
                TableDocument.GetTableStyle("seTableforWELVOTEC", "seTableforWELVOTEC", BorderValues.Single),
                TableDocument.GetTableStyle("fTableforWELVOTEC", "fTableforWELVOTEC", BorderValues.Single),
                TableDocument.GetTableStyle("fiTableforWELVOTEC", "fiTableforWELVOTEC", BorderValues.None),
                new Style(
                    new StyleName { Val = "footer" },
                    new BasedOn { Val = "a" },
                    new StyleRunProperties(new FontSize { Val = "16" }, new FontSizeComplexScript { Val = "16" })
                ) { Type = StyleValues.Paragraph, StyleId = "a5" });
            // The footer style "a5" inherits from style "a", which must therefore exist in the
            // builder's base set for the inheritance to resolve.
            return styles;
        }

        #endregion

        #region Таблицы

        private partial class MainTable
        {
            /// <summary>
            /// Two rows on a five-column grid: the review table beside the logo, then the takeoff and
            /// landing table beside the graph.
            /// </summary>
            public MainTable(FlightReport report)
            {
                // Properties and grid go in before the rows because a table's children follow a
                // fixed order in the schema: properties, grid, then rows.
                Append(Properties);
                // Grid widths are in twentieths of a point, and the five columns total 2908 + 2908
                // + 5344 + 2340 + 2340 = 15840.
                Append(new TableGrid(new[] { 2908, 2908, 5344, 2340, 2340 }.Select(w => new GridColumn { Width = w.ToString() })));
                // The review cell spans the first three columns, 2908 + 2908 + 5344 = 11160, and
                // the remaining columns go to the logo cell. The empty paragraph after the nested
                // table is needed because a table cell has to end with a paragraph.
                Append(new TableRow(
                    new TableCell(new TableCellProperties(CellW(11160), Span(3)), new ReviewTable(report), new Paragraph()),
                    GetLogoGraphCell()));
                // The takeoff and landing cell spans the first two columns, 2908 + 2908 = 5816,
                // and the graph cell takes the rest of the row.
                Append(new TableRow(
                    new TableCell(new TableCellProperties(CellW(5816), Span(2)), new TakeoffLandingTable(report), new Paragraph()),
                    CreateHBarGraphCell()));
            }
        }

        private partial class TakeoffLandingTable
        {
            public TakeoffLandingTable(FlightReport report)
            {
                // The table width in dxa equals the grid sum, 1242 + 1269 + 2495 + 1221 + 1247 =
                // 7474.
                Append(new TableProperties(
                    new TableStyle { Val = "fTableforWELVOTEC" },
                    new TableWidth { Width = "7474", Type = TableWidthUnitValues.Dxa }));
                Append(new TableGrid(new[] { 1242, 1269, 2495, 1221, 1247 }.Select(w => new GridColumn { Width = w.ToString() })));
                // Each row holds two label and value pairs. The trajectory length goes through
                // Format, so a criterion that is not assessed shows as a dash.
                Append(GetRow(Resources.Airport_TakeoffLanding_reduction, report.ApTakeoffLeading, Resources.AirPartOfLandingTrajectory_reduction, Format(report.LandingAirTrajectoryLength)));
                Append(GetRow(Resources.CourseTakeoffLanding_reduction, report.Course, "Hвх.гл.", report.GlideEntranceHeight));
            }

            /// <summary>
            /// NaN prints "-". Other values keep at most two decimals and use the current culture's
            /// separator, so 1234.567 gives "1234.57" and 12.0 gives "12".
            /// </summary>
            private static string Format(double value) => double.IsNaN(value) ? "-" : value.ToString("0.##");
        }

        private partial class AppendixHeaderTable
        {
            /// <summary>
            /// Appendix heading (1.1-1.3 for the event groups, 2 for the piloting criteria) and the
            /// flight it belongs to.
            /// </summary>
            public AppendixHeaderTable(int number, FlightReport report)
            {
                // The plain cells reuse the footer table's cell factory for their width, paragraph
                // and run formatting.
                var cells = FooterTable.CellFactory.Instance;
                // Pct widths are in fiftieths of a percent, so 5000 makes the table fill the full
                // text width.
                Append(new TableProperties(
                    new TableStyle { Val = "fTableforWELVOTEC" },
                    new TableWidth { Width = "5000", Type = TableWidthUnitValues.Pct }));
                // The grid totals 3000 + 3000 + 3000 + 6840 = 15840, and the cell widths below
                // match it column for column.
                Append(new TableGrid(new[] { 3000, 3000, 3000, 6840 }.Select(ColumnFactory.Instance.CreateGridColumn)));
                // The bold cell carries its own 8 pt bold run properties, while the other cells
                // take the factory's. A null text becomes an empty Text element.
                TableCell Cell(int width, string text, bool bold = false) => new TableCell(
                    new TableCellProperties(cells.CreateCellWidth(width)),
                    new Paragraph(cells.CreateParagraphProperties(),
                        new Run(bold ? new RunProperties(new Bold(), new FontSize { Val = "16" }, new FontSizeComplexScript { Val = "16" }) : cells.CreateRunProperties(), new Text(text ?? string.Empty))));
                // Any number up to 3 gives "Приложение 1.N", so 2 gives "Приложение 1.2". Numbers
                // 4 and above give "Приложение 2".
                Append(new TableRow(
                    Cell(3000, number <= 3 ? $"Приложение 1.{number}" : "Приложение 2", true),
                    Cell(3000, $"{Resources.BortNo} {report.AirplaneID}"),
                    Cell(3000, $"{Resources.FlightNo} {report.FlightNo}"),
                    Cell(6840, $"{Resources.Date} {report.FlightDate}")));
            }
        }

        /// <summary>Заголовок раздела приложения</summary>
        private class AppendixTitleParagraph : Paragraph
        {
            /// <summary>
            /// The sFont12 style and bold are set on both the paragraph mark and the run, so the
            /// mark is formatted like the title. A null title yields an empty run.
            /// </summary>
            public AppendixTitleParagraph(string Title) : base(
                new ParagraphProperties(
                    new Justification { Val = JustificationValues.Center },
                    new ParagraphMarkRunProperties(new RunStyle { Val = sFont12 }, new Bold())),
                new Run(
                    new RunProperties(new RunStyle { Val = sFont12 }, new Bold()),
                    new Text(Title ?? string.Empty))) { }
        }

        private static partial class Appendix1
        {
            private partial class EventTable
            {
                /// <summary>One row per event, numbered from 1 in list order</summary>
                public EventTable(EventDescription[] events)
                {
                    Append(Properties);
                    Append(Grid);
                    // Row numbers start at 1 while the array index starts at 0. An empty array
                    // produces a table with properties and grid but no rows.
                    for (var i = 0; i < events.Length; i++)
                        Append(GetEventRow(i + 1, events[i].ID, events[i].Name, events[i].BeginTime, events[i].EndTime, events[i].Stage, events[i].ParameterValue));
                }
            }
        }

        private static partial class Appendix2
        {
            private partial class CriteriaTable
            {
                /// <summary>One row per criterion the report has a value for, numbered from 1</summary>
                public CriteriaTable(FlightReport report)
                {
                    Append(Properties);
                    Append(Grid);
                    // The counter advances only when a row is appended, so skipped criteria leave
                    // no gaps. If only the second and fifth criteria exist, they are numbered 1
                    // and 2.
                    var index = 1;
                    foreach (var criteria in new CriteriaSystem())
                        if (criteria.Exist(report))
                            Append(criteria.GetRow(index++, report));
                }
            }
        }

        public partial class ImageTable
        {
            /// <summary>A one-cell table holding the given drawing</summary>
            public ImageTable(OpenXmlElement element)
            {
                Append(Properties);
                Append(Grid);
                // The drawing is wrapped in a run and a paragraph because drawings are run content
                // in Wordprocessing markup.
                Append(new TableRow(new TableCell(new TableCellProperties(CellW(5000)), new Paragraph(new Run(element)))));
            }
        }

        #endregion
    }
}
