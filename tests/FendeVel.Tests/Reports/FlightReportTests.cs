/*
 * Builds flight reports as Word documents and checks them with the Open XML SDK. The checks cover
 * schema validity, how events are sorted into appendix tables, how the piloting-quality criteria
 * are rated and shaded at their thresholds, the round trip of report data including a logo bitmap,
 * and adding a picture on a new page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using Color = System.Drawing.Color;
using FendeVel.Database.DataBase;
using FendeVel.Reports;
using Xunit;

namespace FendeVel.Tests.Reports
{
    public class FlightReportTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes into its own temporary
        /// directory, which Dispose removes with its contents.
        /// </summary>
        private readonly string _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fr-" + Path.GetRandomFileName())).FullName;
        public void Dispose() => Directory.Delete(_Dir, true);

        /// <summary>
        /// Reads the report assembly's own string resources, so expected headings and texts match
        /// whatever the report writes.
        /// </summary>
        private static readonly ResourceManager __Resources = new ResourceManager("FendeVel.Reports.Properties.Resources", typeof(FlightReport).Assembly);

        private static EventDescription Event(int id, string name) =>
            new EventDescription { ID = id, Name = name, BeginTime = "10:00:01", EndTime = "10:00:09", Stage = "Посадка", ParameterValue = "Vпр=250;H=300" };

        /// <summary>
        /// Events are listed out of id order; the tests expect them to end up in appendix tables
        /// chosen by id range.
        /// </summary>
        private static FlightReport Report(bool colorize = true) => new FlightReport
        {
            AirplaneID = "RA-89001", FlightNo = "SU1402", FlightDate = "14.12.2026", ApTakeoffLeading = "UUEE / ULLI", Course = "250 / 280",
            Commander = "Иванов", Copilot = "Петров",
            Events = new List<EventDescription> { Event(2100, "Нарушение правил"), Event(12, "Отказ генератора"), Event(1500, "Превышение скорости"), Event(13, "Отказ насоса") },
            QualityOfPilotingAppendix = true, QualityOfPilotingAppendixColorizing = colorize,
            // Boundaries: each value sits exactly on a threshold (inclusive), or just past it
            LandingAirTrajectoryLength = 700,   // 1
            GlideslopeMax = -0.2,               // |.| = 0.2 -> 2
            LocalizerDeviationMax = 0.0201,     // 3
            DelayTouchTheNoseGear = 0.5,        // 2
            Vref0 = 250, Vpr50 = 240,           // -10 -> 1
            Vpr0 = 265,                         // +15 -> 2
            Ny_max = 1.7,                       // 3
            PitchAngle_max = double.NaN,        // not rated: no row
            RollAngle_max = -3,                 // |.| = 3 -> 1
        };

        private static void AssertValid(WordprocessingDocument doc)
        {
            // Validates against the Office 2013 schema and formats each error with its part and
            // XPath, so a failure message shows where the document breaks.
            var errors = new OpenXmlValidator(DocumentFormat.OpenXml.FileFormatVersions.Office2013).Validate(doc).Select(e => $"{e.Part?.Uri} {e.Path?.XPath}: {e.Description}").ToArray();
            Assert.True(errors.Length == 0, string.Join("\n", errors));
        }

        [Fact]
        public void Save_WritesValidReportWithEventsInTheirAppendixTables()
        {
            var file = Report().Save(Path.Combine(_Dir, "report.docx"));

            using var doc = WordprocessingDocument.Open(file.FullName, false);
            AssertValid(doc);
            var body = doc.MainDocumentPart.Document.Body;
            Assert.Contains("SU1402", body.InnerText);
            Assert.Contains("UUEE / ULLI", body.InnerText);

            // Each group title is followed by its event table; the event ids (second column) fall in its range
            string[] EventIds(string title)
            {
                // Single also checks that each group heading appears exactly once.
                var heading = body.Elements<Paragraph>().Single(p => p.InnerText == __Resources.GetString(title));
                var table = heading.ElementsAfter().OfType<Table>().First();
                // Returns the second cell of every row in the first table after the heading.
                return table.Elements<TableRow>().Select(r => r.Elements<TableCell>().ElementAt(1).InnerText).ToArray();
            }
            // Ids 12 and 13 land in one table, 1500 and 2100 each in their own.
            Assert.Equal(new[] { "12", "13" }, EventIds("AircraftSystemsAndPerfomanceControl"));
            Assert.Equal(new[] { "1500" }, EventIds("FlightLimitationViolation"));
            Assert.Equal(new[] { "2100" }, EventIds("FlightOperationsRulesControl"));
            // The main part must resolve both relationship ids.
            Assert.NotNull(doc.MainDocumentPart.GetPartById("rId6"));
            Assert.NotNull(doc.MainDocumentPart.GetPartById("rId9"));
        }

        [Theory]
        [InlineData(true, "FFC000", "FF0000")]
        [InlineData(false, "auto", "auto")]
        public void Save_RatesCriteriaAtTheBoundaries(bool colorize, string fill2, string fill3)
        {
            var file = Report(colorize).Save(Path.Combine(_Dir, "report.docx"));

            using var doc = WordprocessingDocument.Open(file.FullName, false);
            AssertValid(doc);
            var heading = doc.MainDocumentPart.Document.Body.Elements<Paragraph>().Single(p => p.InnerText == __Resources.GetString("Appendix_Name_QualityOfPiloting"));
            var rows = heading.ElementsAfter().OfType<Table>().First().Elements<TableRow>().ToArray();

            // Expected categories in row order, following the threshold notes in Report().
            var categories = new[] { 1, 2, 3, 2, 1, 2, 3, 1 };   // pitch is NaN and gives no row
            Assert.Equal(categories.Length, rows.Length);
            for (var i = 0; i < rows.Length; i++)
            {
                var cells = rows[i].Elements<TableCell>().ToArray();
                // Rows are numbered from 1 without a gap where the NaN criterion was left out.
                Assert.Equal((i + 1).ToString(), cells[0].InnerText);
                Assert.StartsWith(string.Format(__Resources.GetString("Category_N"), categories[i]), cells[3].InnerText);
                var fill = cells[4].TableCellProperties.Shading?.Fill?.Value;
                Assert.Equal(categories[i] switch { 1 => null, 2 => fill2, _ => fill3 }, fill);
                // A category 1 row shows the "Missing" text; any other row shows its criterion's
                // resource name plus "CriteriaWarning".
                Assert.Equal(categories[i] == 1 ? __Resources.GetString("Missing") : __Resources.GetString(new[] {
                    "LandingAirTrajectoryLength", "GlideslopeMax", "LocalizerDeviationMax", "DelayTouchTheNoseGear", "Vpr50", "Vpr0", "Ny_max", "RollAngle_max" }[i] + "CriteriaWarning"),
                    cells[4].InnerText);
            }
        }

        [Fact]
        public void SaveData_ThenLoad_GivesBackValuesAndImages()
        {
            var report = Report();
            using (var logo = new Bitmap(3, 2))
            {
                // A single red pixel at (2, 1) lets the test check that pixel data survives the
                // round trip, not just the size.
                logo.SetPixel(2, 1, Color.Red);
                report.LogoImage = logo;
            }

            var file = report.SaveData(Path.Combine(_Dir, "flight.docx"));
            // SaveData writes a ".report" file even when given a ".docx" path.
            Assert.Equal(".report", file.Extension);

            var loaded = FlightReport.Load(file.FullName);
            Assert.Equal("RA-89001", loaded.AirplaneID);
            Assert.Equal("250 / 280", loaded.Course);
            Assert.True(loaded.QualityOfPilotingAppendixColorizing);
            Assert.Equal(-0.2, loaded.GlideslopeMax);
            // NaN criteria survive saving and loading.
            Assert.True(double.IsNaN(loaded.PitchAngle_max));
            // Event order and contents are kept as they were in the list.
            Assert.Equal(new[] { 2100, 12, 1500, 13 }, loaded.Events.Select(e => e.ID));
            Assert.Equal("Vпр=250;H=300", loaded.Events[0].ParameterValue);
            using var image = (Bitmap)loaded.LogoImage;
            Assert.Equal(new Size(3, 2), image.Size);
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(2, 1).ToArgb());
        }

        [Fact]
        public void AddPictureToNewList_AddsAPageWithThePicture()
        {
            var docx = Report().Save(Path.Combine(_Dir, "report.docx")).FullName;
            var png = Path.Combine(_Dir, "picture.png");
            using (var picture = new Bitmap(4, 4)) picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);

            // Adds the PNG at the given path, passing its extension, to the existing document.
            FlightReport.AddPictureToNewList(docx, png, ".png");

            using var doc = WordprocessingDocument.Open(docx, false);
            AssertValid(doc);
            var body = doc.MainDocumentPart.Document.Body;
            // The last blip in the body is the picture just added.
            var blip = body.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().Last();
            var part = (ImagePart)doc.MainDocumentPart.GetPartById(blip.Embed);
            Assert.Equal("image/png", part.ContentType);
            // The stored image part has the same length as the PNG file.
            using (var stream = part.GetStream()) Assert.Equal(new FileInfo(png).Length, stream.Length);
            var picture_table = blip.Ancestors<Table>().Last();
            // The paragraph just before the picture's outermost table holds one page break.
            Assert.Equal(BreakValues.Page, picture_table.ElementsBefore().Last().Descendants<Break>().Single().Type.Value);
            // Section properties must remain the body's last child, after the new page.
            Assert.IsType<SectionProperties>(body.LastChild);
        }
    }
}
