/*
 * Tests parameter export on a three-parameter container loaded from an inline XML database, with a
 * ten-second synthetic ARINC 717 recording written in the constructor. ExportInvalidValues is
 * checked for the ranges it finds, for its Min/Max/Unchanged filters and for its Info sheet. The
 * private ExportViewModel.ExecuteAsync is called by reflection to produce CSV and XLSX output. The
 * search box is checked to end on the latest query. ReadSheet flattens a worksheet into a map from
 * cell reference to text, and the example test uses it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Parameter = FendeVel.ContainerCore.Parameter;
using ParametersExport = FendeVel.Export.ParametersExport.ParametersExport;
using FendeVel.ContainerCore;
using FendeVel.Export.Models;
using FendeVel.Export.ParametersExport.ViewModel;
using FendeVel.Tests.Support;
using Xunit;

namespace FendeVel.Tests.Export
{
    public class ParametersExportTests : IDisposable
    {
        // 4 слова в субкадре: Speed - слово 2 (t = s + 0.25), Temp - слово 3, Flap - слово 4
        private const string __Database = @"<Container Name='test_acms' WordsPerSecond='4'>
  <Parameter ID='1' Name='Speed' CommentEng='Indicated airspeed' PhUnit='kt' Words='2' Min='10' Max='100' />
  <Parameter ID='2' Name='Temp' CommentEng='Outside air temperature' PhUnit='C' Words='3' Signed='true' Min='-40' Max='60' />
  <Parameter ID='3' Name='Flap' CommentEng='Flap position' Words='4' Min='0' Max='40' />
</Container>";

        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
        private readonly ParametersContainer _DPC;
        private string Out(string name) => Path.Combine(_Dir, name);

        public ParametersExportTests()
        {
            Directory.CreateDirectory(_Dir);
            File.WriteAllText(Out("db.xml"), __Database);
            _DPC = ParametersContainer.LoadContainer(Out("db.xml"));
            // Speed ниже минимума 0..2 с и выше максимума 7..9 с, Flap не меняется, Temp в пределах
            Arinc717RecordingWriter.Write(Out("flight.dat"), _DPC, 10, new Dictionary<string, Func<double, double>>
            {
                ["Speed"] = t => t < 3 ? 5 : t < 7 ? 50 + t : 150,
                ["Temp"] = t => 20 - t,
                ["Flap"] = t => 15,
            });
            Assert.True(_DPC.LoadDataFile(Out("flight.dat")));
            _DPC.Attributes = FlightAttributes.LoadAttributes(Out("flight.dat"));
            // These airport codes must come out as "SVX/PEE" in cell E2 of every Info sheet.
            _DPC.Attributes.AirportDepartureIATA = "SVX";
            _DPC.Attributes.AirportDestinationIATA = "PEE";
        }

        public void Dispose() => Directory.Delete(_Dir, true);

        internal static Dictionary<string, string> ReadSheet(string file, string sheet, out string[] sheets)
        {
            using var doc = SpreadsheetDocument.Open(file, false);
            var all = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>().ToArray();
            sheets = all.Select(s => s.Name.Value).ToArray();
            var part = (WorksheetPart)doc.WorkbookPart.GetPartById(all.Single(s => s.Name == sheet).Id);
            // Inline-string cells give their text, other cells their stored value, and cells
            // without either give an empty string. Single throws unless exactly one sheet has the
            // requested name.
            return part.Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c => c.InlineString?.InnerText ?? c.CellValue?.Text ?? "");
        }

        [Fact]
        public async Task ExportInvalidValues_ListsRangesAndNamesBothAirports()
        {
            var file = Out("invalid.xlsx");
            await ParametersExport.ExportInvalidValues(_DPC, file);

            var cells = ReadSheet(file, "Invalid values", out var sheets);
            Assert.Equal(new[] { "Invalid values", "Info" }, sheets);
            Assert.Equal(_DPC.DataFile.FullName, cells["C1"]);
            Assert.Equal("Parameter", cells["B2"]);
            string Row(int r) => string.Join("|", "BCDEFGHI".Select(c => cells[$"{c}{r}"]));
            Assert.Equal("Speed|Min|00:00:00.2500|00:00:02.2500|00:00:02.00|10|100|5", Row(3));
            Assert.Equal("Speed|Max|00:00:07.2500|00:00:09.2500|00:00:02.00|10|100|150", Row(4));
            Assert.Equal("Flap|Unchanged|00:00:00.7500|00:00:09.7500|00:00:09.00|0|40|15", Row(5));
            // Only three ranges exist, so row 6 is empty.
            Assert.False(cells.ContainsKey("B6"));

            var info = ReadSheet(file, "Info", out _);
            Assert.Equal("SVX/PEE", info["E2"]);
            // The recording span is 0 to 10 s, the ten seconds the constructor wrote.
            Assert.Equal("00:00:00.0000/00:00:10.0000", info["F2"]);
            Assert.Equal("Flap - Flap position", info["A6"]);
        }

        [Theory]
        [InlineData(false, true, true, "Max,Unchanged")]
        [InlineData(true, false, false, "Min")]
        [InlineData(false, false, true, "Unchanged")]
        public async Task ExportInvalidValues_FiltersByMinMaxUnchanged(bool ByMin, bool ByMax, bool Unchanged, string Types)
        {
            var file = Out("filtered.xlsx");
            await ParametersExport.ExportInvalidValues(_DPC, file, ByMin: ByMin, ByMax: ByMax, Unchanged: Unchanged);

            var cells = ReadSheet(file, "Invalid values", out _);
            // Takes the type column from row 3 down, ordered by reference string. This order is
            // correct only while rows stay below 10.
            var types = cells.Where(c => c.Key.StartsWith("C") && int.Parse(c.Key.Substring(1)) > 2).OrderBy(c => c.Key).Select(c => c.Value);
            Assert.Equal(Types, string.Join(",", types));
        }

        /// <summary>ExportViewModel.ExecuteAsync: общий путь выгрузки одного полёта и пакетной выгрузки</summary>
        private static Task<bool> Execute(ExportViewModel vm, string file, ParametersContainer dpc, BaseExportTemplateModel model) =>
            (Task<bool>)typeof(ExportViewModel).GetMethod("ExecuteAsync", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(vm, new object[] { file, dpc, model, new Progress<(double?, string, string, bool?)>(), CancellationToken.None });

        /// <summary>Шаблон, составленный по другому экземпляру базы (параметры сопоставляются по ID)</summary>
        private BaseExportTemplateModel Template(double Frequency, params string[] Names)
        {
            // The template's Parameter objects come from a separate load, so the export succeeds
            // only if it matches them to _DPC by ID.
            var other = ParametersContainer.LoadContainer(Out("db.xml"));
            return new BaseExportTemplateModel
            {
                SettingName = "test", CountOfDigitsAfterDot = 2, SelectedFrequency = Frequency,
                ParametersToExport = new System.Collections.ObjectModel.ObservableCollection<Parameter>(Names.Select(n => other[n]))
            };
        }

        [Fact]
        public async Task CsvExport_HoldsChosenParametersAtChosenStep()
        {
            // Frequency 2 means a 0.5 s step, so Tmin 1 and Tmax 3 give the times 1, 1.5, 2, 2.5
            // and 3.
            var vm = new ExportViewModel { Tmin = 1, Tmax = 3 };
            var file = Out("data.csv");
            Assert.True(await Execute(vm, file, _DPC, Template(2, "Temp", "Speed")));

            var lines = File.ReadAllLines(file);
            Assert.Equal("Time(s);Time;Parameter;Value", lines[0]);
            var rows = lines.Skip(1).Select(l => l.Split(';')).ToArray();
            // Distinct keeps first-seen order, so times must be written ascending and parameters
            // in template order, Temp before Speed.
            Assert.Equal(new[] { "1", "1.5", "2", "2.5", "3" }, rows.Select(r => r[0]).Distinct());
            Assert.Equal(new[] { "Temp(C)", "Speed(kt)" }, rows.Select(r => r[2]).Distinct());
            // At 1.5 s Speed is still below 3 s in the writer's function, so its value is 5.
            Assert.Contains("1.5;00:00:01.50;Speed(kt);5", lines);
        }

        [Fact]
        public async Task XlsxExport_WritesColumnsPerStepAndBothAirports()
        {
            // Tmin is left at its initial value. The time column runs from 0 in A2 to 4 in A6, one
            // row per second at frequency 1, after the header row.
            var vm = new ExportViewModel { Tmax = 4 };
            var file = Out("data.xlsx");
            Assert.True(await Execute(vm, file, _DPC, Template(1, "Speed", "Temp")));

            var cells = ReadSheet(file, "Data", out var sheets);
            Assert.Equal(new[] { "Data", "Info" }, sheets);
            Assert.Equal("Speed(kt):|Temp(C):", cells["C1"] + "|" + cells["D1"]);
            Assert.Equal("0", cells["A2"]);
            Assert.Equal("1|5|20", cells["A3"] + "|" + cells["C3"] + "|" + cells["D3"]);
            Assert.Equal("4", cells["A6"]);
            Assert.False(cells.ContainsKey("A7"));
            Assert.Equal("SVX/PEE", ReadSheet(file, "Info", out _)["E2"]);
        }

        [Fact]
        public async Task XlsxExport_LeavesOutTemplateParameterTheContainerLacks()
        {
            // Pitch has ID 9, which _DPC does not contain. Inserted between Speed and Temp, it
            // must be skipped, leaving Speed and Temp in C and D with nothing in E.
            File.WriteAllText(Out("db2.xml"), __Database.Replace("</Container>", "<Parameter ID='9' Name='Pitch' Words='2' /></Container>"));
            var model = Template(1, "Speed", "Temp");
            model.ParametersToExport.Insert(1, ParametersContainer.LoadContainer(Out("db2.xml"))["Pitch"]);
            var file = Out("lacking.xlsx");
            Assert.True(await Execute(new ExportViewModel { Tmax = 2 }, file, _DPC, model));

            var cells = ReadSheet(file, "Data", out _);
            Assert.Equal("Speed(kt):|Temp(C):", cells["C1"] + "|" + cells["D1"]);
            Assert.False(cells.ContainsKey("E1"));
        }

        /// <summary>Counts the async void calls started under it and keeps the exception of any</summary>
        private sealed class PendingContext : SynchronizationContext
        {
            public int Pending;
            public Exception Error;
            public override void OperationStarted() => Interlocked.Increment(ref Pending);
            public override void OperationCompleted() => Interlocked.Decrement(ref Pending);
            /// <summary>
            /// Posted continuations run inline, and an exception from one is kept in Error instead
            /// of being lost.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { try { d(state); } catch (Exception e) { Error = e; } }
        }

        [Fact]
        public void Search_ShowsTheLatestSearch_NotAnEarlierSlowerOne()
        {
            var list = Template(1, "Speed", "Temp", "Flap").ParametersToExport;
            // Adding 10000 copies of each of the three parameters gives 30003 entries, so a search
            // takes long enough to overlap the next one.
            foreach (var p in list.ToArray().SelectMany(p => Enumerable.Repeat(p, 10000))) list.Add(p);
            var vm = new ExportViewModel { ParamsExportViewModel = new ExportTemplateModel("search-" + Guid.NewGuid().ToString("N")) };
            vm.ParamsExportViewModel.SelectedFilter = new BaseExportTemplateModel { ParametersToExport = list };

            var context = new PendingContext();
            var old = SynchronizationContext.Current;
            // The context must be current while FindString is set, so the handlers started by the
            // setter capture it.
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                vm.FindString = "Temp";
                // The empty search comes last, so the filtered list must end as the full list
                // itself, not the result of "Temp".
                vm.FindString = "";
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
            // Waits up to 30 s for every pending search to finish before checking the result.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref context.Pending) == 0, 30000));
            Assert.Null(context.Error);
            Assert.Same(list, vm.FiltredContainer);
        }
    }
}
