/*
 * Tests of the parameter container against small recordings built from the inline database. The
 * constructor writes the database XML into a fresh temporary folder and loads a container from it,
 * and Write produces a recording of the chosen length from one function of time per parameter.
 * Each test then loads the recording and checks decoding (sample times, scaling, slow and discrete
 * words), sync and validity checks, UTC rebuilt from its fields, attribute files, CSV export, the
 * search for invalid ranges, and algorithm and derived parameters. xUnit makes a new instance for
 * every test and calls Dispose after it, so no two tests share a folder or a container. The last
 * test instead loads the database shipped with the configuration project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using FendeVel.ContainerCore;
using FendeVel.ContainerCore.Extensions;
using FendeVel.ContainerCore.Parameters.Invalid;
using FendeVel.Tests.Support;
using Xunit;
using static FendeVel.ContainerCore.Algorithms.DataExport;

namespace FendeVel.Tests.ContainerCore
{
    public class ContainerCoreTests : IDisposable
    {
        // Малая база: 64 слова в субкадре
        private const string __Database = @"<Container Name='test_acms' WordsPerSecond='64'>
  <Parameter ID='1' Name='Speed' Words='2,34' Scale='0.5' Min='5' Max='100' Interpolate='true' />
  <Parameter ID='2' Name='Roll' Words='3' Bits='1-12' Signed='true' Scale='0.1' />
  <Parameter ID='3' Name='Counter' Words='4' Subframes='2' />
  <Parameter ID='4' Name='WOW' Words='5' Bits='3-3' Discrete='true' />
  <Parameter ID='5' Name='Lat' Words='6+7' Signed='true' Scale='0.0000215' />
  <Parameter ID='6' Name='UTC_Hours' Words='8' Bits='1-5' />
  <Parameter ID='7' Name='UTC_Minutes' Words='8' Bits='6-11' />
  <Parameter ID='8' Name='UTC_Seconds' Words='9' Bits='1-6' />
  <Parameter ID='9' Name='LandingTime' Kind='Algorithm' />
  <Parameter ID='10' Name='Xt' Kind='Derived' />
</Container>";

        /// <summary>
        /// The GUID in "N" form makes the folder unique to this test instance.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "cc-" + Guid.NewGuid().ToString("N"));
        private readonly ParametersContainer _DPC;
        private string Data => Path.Combine(_Dir, "flight.dat");

        public ContainerCoreTests()
        {
            Directory.CreateDirectory(_Dir);
            File.WriteAllText(Path.Combine(_Dir, "db.xml"), __Database);
            // One container for the whole test; a test writes the recording first and only then
            // calls LoadDataFile on this container.
            _DPC = ParametersContainer.LoadContainer(Path.Combine(_Dir, "db.xml"));
        }

        public void Dispose() => Directory.Delete(_Dir, true);

        /// <summary>
        /// FirstSubframe is the subframe number the recording starts at, and Broken lists the
        /// subframes written damaged. The functions give Speed ramping 10 per second up to 4 s and
        /// then 150, above its Max of 100; Counter 4094 before 4 s and 4095 after; WOW 1 for the
        /// first 3 s; and UTC 23:59:58 at 0 s. At 2 s the UTC wraps to 00:00:00, because the
        /// seconds field gives (58 + 2) % 60 = 0.
        /// </summary>
        private void Write(int Seconds, int FirstSubframe = 1, params int[] Broken) =>
            Arinc717RecordingWriter.Write(Data, _DPC, Seconds, new Dictionary<string, Func<double, double>>
            {
                ["Speed"] = t => t < 4 ? 10 * t : 150,
                ["Roll"] = t => -3.5 + t,
                ["Counter"] = t => 4094 + Math.Floor(t / 4),
                ["WOW"] = t => t < 3 ? 1 : 0,
                ["Lat"] = t => 55.75 + t * 1e-4,
                ["UTC_Hours"] = t => t < 2 ? 23 : 0,
                ["UTC_Minutes"] = t => t < 2 ? 59 : 0,
                ["UTC_Seconds"] = t => (58 + Math.Floor(t)) % 60,
            }, FirstSubframe, Broken);

        [Fact]
        public void Recording_DecodesBackToWrittenValues()
        {
            Write(8);
            Assert.True(_DPC.LoadDataFile(Data));
            // An undamaged recording passes the validity check with 100 as its argument.
            Assert.True(_DPC.CheckFileValidity(100));
            Assert.Equal(8, _DPC.MaxSeconds);
            Parameter speed = _DPC["Speed"], roll = _DPC["Roll"], counter = _DPC["Counter"], wow = _DPC["WOW"], lat = _DPC["Lat"];
            // The list holds a duplicate, EmptyParameter and an unknown name, and the test expects
            // ReadParams to accept all of them.
            _DPC.ReadParams(speed, roll, speed, ParametersContainer.EmptyParameter, _DPC["Missing"], counter, wow, lat);

            // Два слова в субкадре: 2 отсчёта в секунду, время = субкадр + (слово - 1) / W
            Assert.Equal(16, speed.Values.ValuesCount);
            // Two words per one-second subframe give 2 samples per second, so the step is 0.5 s.
            Assert.Equal(0.5, speed.TimeStep);
            // Sample 3 comes from word 34 of the second subframe. Speed there is 10 × 1.516 ≈
            // 15.16, and the value is expected to be the code step of 0.5 nearest to it, which is
            // 15.
            Assert.Equal((1 + 33 / 64f, 15f), (speed.Values.RegistredValues[3].Time, speed.Values.RegistredValues[3].Value));
            // The last value is 150 although Max is 100: values outside the valid range are still
            // stored as decoded.
            Assert.Equal(150, speed.Values.RegistredValues[^1].Value);
            Assert.Equal(17.5, speed[1 + 33 / 64.0 + 0.25], 3); // 15 и 20 на 1.52 и 2.02 с (код с шагом 0.5)
            // Roll's samples at seconds 0, 1 and 7 are expected to hold -3.5 + t for whole t.
            Assert.Equal(new[] { -3.5f, -2.5f, 3.5f }, new[] { 0, 1, 7 }.Select(i => roll.Values.RegistredValues[i].Value));
            // Медленный параметр только в субкадре 2; счётчик переходит через 4095 в 0
            Assert.Equal(new[] { (1 + 3 / 64f, 4094f), (5 + 3 / 64f, 4095f) }, counter.Values.RegistredValues.Select(r => (r.Time, r.Value)));
            // Counter has no Interpolate, and a lookup at 7 s, after its last sample at 5 + 3/64
            // s, is expected to give that sample's 4095.
            Assert.Equal(4095, counter[7]);
            // WOW at word 5 is sampled at k + 4/64 s, so seconds 0 to 2 (t < 3) give 1 and seconds
            // 3 to 7 give 0.
            Assert.Equal(new float[] { 1, 1, 1, 0, 0, 0, 0, 0 }, wow.Values.RegistredValues.Select(r => r.Value));
            // The ±2e-5 tolerance is about one code step of the 0.0000215 scale.
            Assert.InRange(lat[2 + 5 / 64.0] - (55.75 + (2 + 5 / 64.0) * 1e-4), -2e-5, 2e-5); // слово 6+7: 24 бита
            Assert.False(_DPC["Missing"].IsValid);
            Assert.Same(ParametersContainer.EmptyParameter, _DPC["Missing"]);

            // UTC из UTC_Hours/Minutes/Seconds с переходом через полночь
            Assert.Equal(86399.5, _DPC.GetUTCTime(1.5), 3);
            var t = 3.25;
            // At 3.25 s the UTC fields hold 00:00:01 ((58 + 3) % 60 = 1), and the fraction 0.25 is
            // added, shown to 2 decimals.
            Assert.Equal("00:00:01.25", _DPC.GetUTCTimeStr(ref t, 2));
            // 3725.5 s is 1 h, 2 min and 5.5 s, shown with 4 decimals.
            Assert.Equal("01:02:05.5000", ParametersContainer.GetTimeStr(3725.5, 4));
        }

        [Fact]
        public void Recording_StartingOutOfSync_IsRefused()
        {
            // Subframe 0 is written damaged, so the recording starts out of sync and the test
            // expects both the load and IsDataFileLoaded to fail.
            Write(8, 1, 0);
            Assert.False(_DPC.LoadDataFile(Data));
            Assert.False(_DPC.IsDataFileLoaded);
        }

        [Fact]
        public void DamagedSubframe_FailsFullValidity_AndIsNotDecoded()
        {
            // The recording starts at subframe 3 and has subframe 5 damaged. One damaged second
            // out of eight leaves 87.5 %, which is expected to pass with 85 as the argument but
            // fail with 100.
            Write(8, 3, 5);
            Assert.True(_DPC.LoadDataFile(Data));
            Assert.False(_DPC.CheckFileValidity(100));
            Assert.True(_DPC.CheckFileValidity(85));
            _DPC.ReadParams(_DPC["Roll"], _DPC["Counter"]);
            Assert.DoesNotContain(5f, _DPC["Roll"].Values.RegistredValues.Select(r => r.Time));
            // Запись начинается с субкадра 3: субкадр 2 кадра - шестая секунда
            Assert.Equal(new[] { 3 + 3 / 64f, 7 + 3 / 64f }, _DPC["Counter"].Values.RegistredValues.Select(r => r.Time));
        }

        [Fact]
        public void Attributes_SurviveSaveAndLoad()
        {
            Write(4);
            // The recording has no attributes yet, so this starts from an empty set;
            // SaveAttributes writes them beside the recording.
            var attributes = FlightAttributes.LoadAttributes(Data);
            attributes.FlightDate = new DateTime(2021, 3, 4, 5, 6, 7);
            attributes.LandingRunwayLattitude = 55.9726;
            attributes.Xt = 24.5;
            attributes["landing_runway"] = "06R";
            attributes.SaveAttributes();

            var loaded = FlightAttributes.LoadAttributes(Data);
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), loaded.FlightDate);
            Assert.Equal(55.9726, loaded.LandingRunwayLattitude);
            Assert.Equal(24.5, loaded.Xt);
            Assert.Equal("06R", loaded["landing_runway"]);
            // An attribute that was never set reads back as null.
            Assert.Null(loaded.TakeoffTransitionLevel);
        }

        [Fact]
        public void CsvExport_WritesRows_WithAndWithoutInterpolation()
        {
            Write(4);
            _DPC.LoadDataFile(Data);
            var csv = Path.Combine(_Dir, "out.csv");
            // The null entry is expected to be skipped: the headers below list only Speed and WOW.
            var parameters = new[] { _DPC["Speed"], _DPC["WOW"], null };

            // The export covers 1 to 2 s in steps of 0.25 s with linear interpolation and 2
            // decimals, giving a header and five rows (1, 1.25, 1.5, 1.75 and 2). "(i)" marks the
            // interpolated Speed, which reads 12.34 at 1.25 s between its samples.
            _DPC.ExportCSVToAsync(csv, parameters, 1, 2, 0.25, Interpolation.Linear, ";", true, false, true, false, 2).Wait();
            var lines = File.ReadAllLines(csv);
            Assert.Equal("Time(s);Time;Speed (i);WOW", lines[0]);
            Assert.Equal(6, lines.Length);
            Assert.Equal("1.25;00:00:01.25;12.34;1", lines[2]);

            // The flag that changes here turns the output into one row per parameter value.
            // Without interpolation WOW appears only at 1 and 2 s and Speed every 0.5 s, as each
            // is sampled.
            _DPC.ExportCSVToAsync(csv, parameters, 1, 2, 0.25, Interpolation.NoInterpolate, ";", true, false, true, true, 2).Wait();
            lines = File.ReadAllLines(csv);
            Assert.Equal(new[]
            {
                "Time(s);Time;Parameter;Value",
                "1;00:00:01.00;Speed;10", "1;00:00:01.00;WOW;1",
                "1.5;00:00:01.50;Speed;15",
                "2;00:00:02.00;Speed;20", "2;00:00:02.00;WOW;1"
            }, lines);
        }

        [Fact]
        public void InvalidValues_AreFoundAndMerged()
        {
            // Speed is set to 120 (above Max 100) on [1, 2.5) and [3, 3.5), to 2 (below Min 5)
            // from 9 s on, and to 50 elsewhere. Roll has no function, so it stays at 0.
            Arinc717RecordingWriter.Write(Data, _DPC, 10, new Dictionary<string, Func<double, double>>
            {
                // Выше максимума на 1-2 с и 3 с (промежуток 1 с), ниже минимума в конце
                ["Speed"] = t => t >= 1 && t < 2.5 || t >= 3 && t < 3.5 ? 120 : t >= 9 ? 2 : 50,
            });
            _DPC.LoadDataFile(Data);

            // The first high run ends at the sample at 2.016 s, because 2.516 is not below 2.5,
            // and the next one starts at 3.016 s. A gap of 1 s is under the 1.5 s limit, so both
            // runs merge into one Max range from 1.02 to 3.02; the low run covers the last two
            // samples, 9.02 and 9.52.
            var merged = _DPC.GetInvalidParameterValues(0, 10, 1.5, null, default, true, true).Result
                .Where(r => r.Parameter.Name == "Speed").ToArray();
            Assert.Equal(new[] { (InvalidParameterRangeType.Max, 1.02, 3.02), (InvalidParameterRangeType.Min, 9.02, 9.52) },
                merged.Select(r => (r.InvalidType, Math.Round(r.TimeStart, 2), Math.Round(r.TimeEnd, 2))));
            Assert.Equal(2, merged[1].InvalidValue);

            // With a limit of 0.5 s the 1 s gap keeps the two high runs apart, so there are 2 Max
            // ranges.
            var apart = _DPC.GetInvalidParameterValues(0, 10, 0.5, null, default, true, true).Result
                .Count(r => r.Parameter.Name == "Speed" && r.InvalidType == InvalidParameterRangeType.Max);
            Assert.Equal(2, apart);
            // Неизменный аналоговый параметр (Roll не записан: всегда 0)
            Assert.Contains(_DPC.GetInvalidParameterValues(0, 10, 1, null, default, true, true).Result,
                r => r.Parameter.Name == "Roll" && r.InvalidType == InvalidParameterRangeType.Unchanged);
        }

        [Fact]
        public void AlgorithmParameter_TakesEventValue_WithoutReentry()
        {
            Write(4);
            _DPC.LoadDataFile(Data);
            var requests = new List<string>();
            // The handler calls ReadParams again on every parameter; the test expects this
            // re-entry not to raise the event a second time, so LandingTime is requested once.
            _DPC.AlgorithmValueInitialize += (s, e) =>
            {
                requests.Add(e.AlgorithmParameterName);
                // Обработчик сам читает параметры контейнера (как алгоритмы экспресс-анализа)
                _DPC.ReadParams(_DPC.Parameters);
                e.Value = 1234.5;
            };
            _DPC.ReadParams(_DPC.Parameters);
            Assert.Equal(new[] { "LandingTime" }, requests);
            // 100 s lies beyond the 4-second recording, yet the value given in the event is
            // expected there too.
            Assert.Equal(1234.5, _DPC["LandingTime"][100]);

            // Производный параметр заполняется через LoadData; заглушка не портится
            using (var loader = _DPC["Xt"].LoadData(_DPC.MaxSeconds)) { loader.Add(1, 25); loader.Add(0, 24); loader.Add(9, 1); }
            // Loading into the shared EmptyParameter must not change it, and the check below
            // expects no values there.
            using (var loader = ParametersContainer.EmptyParameter.LoadData(4)) loader.Add(0, 1);
            Assert.Equal(new[] { 24f, 25f }, _DPC["Xt"].Values.RegistredValues.Select(r => r.Value));
            Assert.Equal(0, ParametersContainer.EmptyParameter.Values.ValuesCount);
        }

        [Fact]
        public void ShippedDatabase_EveryRecordedParameterRoundTrips() => CheckShippedDatabase();

        /// <summary>
        /// CallerFilePath fills in the path of this source file; the database is then found three
        /// folders above it, in the configuration project.
        /// </summary>
        private void CheckShippedDatabase([CallerFilePath] string Source = null)
        {
            // Поставляемая база: слова и биты параметров не перекрываются
            var dpc = ParametersContainer.LoadContainer(Path.Combine(Path.GetDirectoryName(Source), "..", "..", "..",
                "FendeVel.Configuration", "Databases", "WELVOTEC-95B_acms530_params.xml"));
            Assert.Contains("acms", dpc.Name);
            var recorded = dpc.Parameters.OfType<Arinc717Parameter>().ToArray();
            // A discrete parameter gets 1, and any other parameter gets the rounded value three
            // quarters of the way from its Min to its Max: Min 0 and Max 100 give (0 + 300) / 4 =
            // 75.
            double Expected(Parameter p) => p.IsDiscrete ? 1 : Math.Round((p.MinimumValidRange + 3 * p.MaximumValidRange) / 4);
            Arinc717RecordingWriter.Write(Data, dpc, 8, recorded.ToDictionary(p => p.Name, p => (Func<double, double>)(t => Expected(p))));
            Assert.True(dpc.LoadDataFile(Data));
            dpc.ReadParams(recorded);
            // Each value at second 4 must decode to within one Scale step of what was written.
            Assert.All(recorded, p => Assert.InRange(p[4] - Expected(p), -p.Scale, p.Scale));
            // Looking up the mark "V_REF" with 2108 is expected to give the parameter whose ID is
            // 2108.
            Assert.Equal(2108, dpc.GetParameterByMark("V_REF", 2108).ID);
            Assert.True(dpc["Xt"] is DerivedParameter);
        }
    }
}
