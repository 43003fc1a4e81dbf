/*
 * Builds ClosedXML templates with {{...}} placeholders and a named range for a list, fills them
 * through ReportBase.Save, and reads the written workbook back. Plain placeholders take their
 * values from the root object. Each list item fills a copy of the named range, and the rows after
 * it are pushed down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using FendeVel.Utilities.WPF.Templates.Reports;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class XLTemplateReportTests
    {
        /// <summary>
        /// Report adds no members; the tests use it only to reach the Save it inherits.
        /// </summary>
        private sealed class Report : ReportBase { }

        public class Row
        {
            public string Name { get; set; }
            public double Value { get; set; }
        }

        public class Flight
        {
            public string Number { get; set; }
            public DateTime Date { get; set; }
            public List<Row> Rows { get; set; }
        }

        private static string Dir()
        {
            // A Guid-named folder keeps each test's files apart.
            var dir = Path.Combine(Path.GetTempPath(), "fv-xltemplate-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void TemplateIsFilledFromAnObjectWithItsList()
        {
            var dir = Dir();
            var template = Path.Combine(dir, "template.xlsx");
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Report");
                sheet.Cell(1, 1).Value = "Flight {{Number}}";
                sheet.Cell(2, 1).Value = "{{Date}}";
                sheet.Cell(4, 1).Value = "{{item.Name}}";
                sheet.Cell(4, 2).Value = "{{item.Value}}";
                sheet.Cell(5, 1).Value = "End";
                // The range name Rows matches the Flight.Rows property, and its row 4 holds the
                // item placeholders that are repeated for each element.
                sheet.Range(4, 1, 4, 2).AddToNamed("Rows");
                book.SaveAs(template);
            }
            var date = new DateTime(2021, 5, 6);
            var flight = new Flight
            {
                Number = "FV123",
                Date = date,
                Rows = new List<Row> { new Row { Name = "Hbar", Value = 1.5 }, new Row { Name = "Vpr", Value = 250 }, new Row { Name = "psi", Value = -3 } }
            };
            var output = Path.Combine(dir, "report.xlsx");

            Assert.True(new Report().Save(flight, output, template));

            using var result = new XLWorkbook(output);
            var s = result.Worksheet("Report");
            Assert.Equal("Flight FV123", s.Cell(1, 1).GetString());
            // The date comes back as a DateTime, so the cell keeps a typed value rather than text.
            Assert.Equal(date, s.Cell(2, 1).GetDateTime());
            Assert.Equal("Hbar", s.Cell(4, 1).GetString());
            Assert.Equal(1.5, s.Cell(4, 2).GetDouble());
            Assert.Equal("Vpr", s.Cell(5, 1).GetString());
            Assert.Equal("psi", s.Cell(6, 1).GetString());
            Assert.Equal(-3, s.Cell(6, 2).GetDouble());
            // Three items take rows 4 to 6, so "End", written in row 5, moves two rows down to row
            // 7.
            Assert.Equal("End", s.Cell(7, 1).GetString());
        }

        [Fact]
        public void ListIsFilledThroughItsContainerValues()
        {
            var dir = Dir();
            var template = Path.Combine(dir, "list.xlsx");
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("List");
                sheet.Cell(1, 1).Value = "{{item.Name}}";
                sheet.Cell(1, 2).Value = "{{item.Value}}";
                // Here the range is named Values while the data is the list itself; the assertions
                // show that a list root still fills it.
                sheet.Range(1, 1, 1, 2).AddToNamed("Values");
                book.SaveAs(template);
            }
            var output = Path.Combine(dir, "list-out.xlsx");

            Assert.True(new Report().Save(new List<Row> { new Row { Name = "a", Value = 1 }, new Row { Name = "b", Value = 2 } }, output, template));

            using var result = new XLWorkbook(output);
            var s = result.Worksheet("List");
            Assert.Equal("a", s.Cell(1, 1).GetString());
            Assert.Equal("b", s.Cell(2, 1).GetString());
            Assert.Equal(2, s.Cell(2, 2).GetDouble());

            var from_array = Path.Combine(dir, "array-out.xlsx");
            // An array root is accepted too, using the same template, with its single item on row
            // 1.
            Assert.True(new Report().Save(new[] { new Row { Name = "c", Value = 3 } }, from_array, template));
            using var array_result = new XLWorkbook(from_array);
            Assert.Equal("c", array_result.Worksheet("List").Cell(1, 1).GetString());
            Assert.Equal(3, array_result.Worksheet("List").Cell(1, 2).GetDouble());
        }
    }
}
