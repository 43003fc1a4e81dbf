/*
 * Builds Word tables through TableDocument, saves them as .docx in the temp folder, reopens them
 * with the Open XML SDK and requires zero schema validation errors. The first test also checks the
 * cell text and the section layout. The second checks that a page break and a ready-made cell stay
 * valid across two saves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using FendeVel.Utilities.Document;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class TableDocumentTests
    {
        [Fact]
        public void Save_WritesValidDocxHoldingTheCells()
        {
            var table = new TableDocument();
            table.Get_table(2, new[] { 3000, 5000 });
            var row = new TableRow();
            row.Add_Table_Cell(3000, "Борт", JustificationValues.Center);
            // The multi-row cell holds one paragraph per Text_row, and InnerText joins them
            // without a separator, hence "RA-12345рейс 101" below.
            row.Add_Table_Cell_Multi_Row(new List<TableDocument.Text_row>
            {
                new TableDocument.Text_row { Text = "RA-12345" },
                new TableDocument.Text_row { Text = "рейс 101", Font_size = "12", Align = JustificationValues.Right },
            }, 5000);
            table.Append(row);
            table.Add_Row(new List<TableCell> { TableDocument.Get_Table_Cell(3000, "Дата"), TableDocument.Get_Table_Cell(5000, "01.02.2026") });
            // SetDefaultBorder is called twice with opposite values, yet the assertions still
            // expect a single SectionProperties holding PageBorders, so repeated calls must not
            // add sections.
            table.SetDefaultBorder(true);
            table.SetDefaultBorder(false);

            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
            try
            {
                Assert.True(table.Save(path, table).Exists);
                using var doc = WordprocessingDocument.Open(path, false);
                // Each error is rendered as its XPath and description, so a failing Assert.Empty
                // shows where the document breaks.
                var errors = new OpenXmlValidator().Validate(doc).Select(e => $"{e.Path?.XPath}: {e.Description}").ToArray();
                Assert.Empty(errors);

                var body = doc.MainDocumentPart.Document.Body;
                var cells = body.Descendants<TableCell>().ToArray();
                Assert.Equal(new[] { "Борт", "RA-12345рейс 101", "Дата", "01.02.2026" }, cells.Select(c => c.InnerText));
                // Each cell must carry exactly one TableCellProperties element.
                Assert.All(cells, c => Assert.Single(c.Elements<TableCellProperties>()));
                Assert.Single(body.Elements<SectionProperties>());
                Assert.NotNull(body.GetFirstChild<SectionProperties>().GetFirstChild<PageBorders>());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void NewPageAndAGivenCellKeepTheDocumentValid_AlsoWhenSavedTwice()
        {
            var table = new TableDocument();
            table.Get_table(1, new[] { 3000 });
            var row = new TableRow();
            row.Add_Table_Cell(new TableCell(TableDocument.Get_Paragraph("10", "Рисунок")), 3000);
            table.Append(row);
            table.Add_New_Page();
            table.Add_Row(new List<TableCell> { TableDocument.Get_Table_Cell(3000, "Дата") });

            // Saving the same TableDocument a second time must also produce a valid file.
            Assert.Empty(SaveAndValidate(table));
            Assert.Empty(SaveAndValidate(table));
        }

        /// <summary>
        /// Returns the validation errors; the finally removes the temp file even when opening or
        /// validating throws.
        /// </summary>
        private static string[] SaveAndValidate(TableDocument table)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
            try
            {
                table.Save(path, table);
                using var doc = WordprocessingDocument.Open(path, false);
                return new OpenXmlValidator().Validate(doc).Select(e => $"{e.Path?.XPath}: {e.Description}").ToArray();
            }
            finally { File.Delete(path); }
        }
    }
}
