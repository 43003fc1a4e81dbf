/*
 * Drives the indicator view model through a replay. Recorded tracks load in the background, and
 * each time change then moves parameter values, position and course by interpolating between
 * registrations. A load that never finishes must not stall readers, and trajectory data clamps
 * times outside its range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FendeVel.ContainerCore;
using FendeVel.Indication;
using FendeVel.Indication.Models;
using FendeVel.Indication.ViewModels;
using Xunit;

namespace FendeVel.Tests.Indication
{
    public class IndicatorReplayTests
    {
        /// <summary>
        /// Two registrations at 0 s and 10 s form a straight line, so any value in between is easy
        /// to predict.
        /// </summary>
        private static Registration[] Line(float v0, float v10) => new[] { new Registration(0, v0), new Registration(10, v10) };

        [Fact]
        public async Task ReplayMovesParametersAndAircraftWithTime()
        {
            var track = new Dictionary<string, Registration[]>
            {
                ["LatitudeFiltred"] = Line(55, 56),
                ["LongitudeFiltred"] = Line(37, 38),
                ["Hбар1"] = Line(1000, 2000),
                ["Hr1"] = Line(900, 1900),
                ["ψ"] = Line(350, 10),
            };
            // The first function gives computed parameters by name (only "Vy", as 2·t; any other
            // name gets null), and the second returns recorded registrations for a name.
            var vm = new IndicatorViewModel(name => name == "Vy" ? t => 2 * t : null, name => track[name]);

            var loaded = new TaskCompletionSource<bool>();
            // The trajectory is built asynchronously; its change notice signals the end of
            // loading, and the wait below gives up after 5 s.
            vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.Traectory)) loaded.TrySetResult(true); };
            Assert.Null(vm.Traectory);
            Assert.Same(loaded.Task, await Task.WhenAny(loaded.Task, Task.Delay(5000)));
            Assert.NotNull(vm.Traectory);
            // MaxTime comes from the last registration time, 10 s.
            Assert.Equal(10, vm.MaxTime);

            var vy = vm.Parameter["Vy"];
            var notices = new List<string>();
            ((INotifyPropertyChanged)vy).PropertyChanged += (_, e) => notices.Add(e.PropertyName);
            // Repeated lookups return the same parameter object, and an unknown name gives null
            // rather than an exception.
            Assert.Same(vy, vm.Parameter["Vy", 0]);
            Assert.Null(vm.Parameter["Unknown"]);

            // SetTime returns true when the time changes. At 5 s Vy is 2·5 = 10, and only one
            // "Value" notice is raised.
            Assert.True(vm.SetTime(5));
            Assert.Equal(10, vy.Value);
            Assert.Equal(new[] { "Value" }, notices);
            Assert.Equal(12, vm.Parameter["Vy", 1].Value);   // made after the time was set
            // Halfway between 55 and 56 gives 55.5.
            Assert.Equal(55.5, vm.Position.Latitude, 6);
            Assert.Equal(37.5, vm.Position.Longitude, 6);
            Assert.Equal(0, vm.Course.Value, 6);              // 350° → 10° turns through north

            vm.Time = 7.5;
            // At 7.5 s the 350→10 heading track has covered 20 × 0.75 = 15°, so 365 is shown as 5.
            Assert.Equal(15, vy.Value);
            Assert.Equal(5, vm.Course.Value, 6);
            // Setting the time that is already in force reports no change.
            Assert.False(vm.SetTime(7.5));

            vm.Time = 2.5;
            Assert.Equal(355, vm.Course.Value, 6);            // -5° is shown as 355°
        }

        [Fact]
        public void UnfinishedLoadBlocksNeitherTheTrajectoryNorTheSlider()
        {
            var loading = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            // The loader signals that it has started and then blocks until released, so the test
            // can look at the view model in mid-load.
            var vm = new IndicatorViewModel(_ => null, name => { loading.Set(); release.Wait(); return Line(1, 2); });
            try
            {
                Assert.Null(vm.Traectory);
                Assert.True(loading.Wait(30000));
                // Own threads, so a busy thread pool cannot pass for a read that waits
                Assert.True(Task.Factory.StartNew(() => vm.Traectory, TaskCreationOptions.LongRunning).Wait(2000), "second read waits for the load");
                Assert.True(Task.Factory.StartNew(() => vm.SetTime(5), TaskCreationOptions.LongRunning).Wait(2000), "slider waits for the load");
                // There is no position until the load finishes.
                Assert.Null(vm.Position);
            }
            finally { release.Set(); }
        }

        [Fact]
        public async Task TrajectoryHoldsItsEndsAndListsItsPoints()
        {
            ValueInfo[] Line2(double v0, double v4) => new[] { new ValueInfo(0, v0), new ValueInfo(4, v4) };
            // The last argument yields points every 2 s over the 0–4 s series: three latitudes,
            // 10, 12 and 14.
            var data = await new TraectoryData()
                .InitializeAsync(Line2(10, 14), Line2(20, 24), Line2(0, 0), Line2(0, 0), Line2(-90, -90), 2);

            Assert.Equal(new[] { 10d, 12, 14 }, data.Select(l => l.Latitude));
            Assert.Equal(4, data.TimeStop);
            // A time outside 0–4 s clamps to the first or last point; 3 s interpolates to 13.
            Assert.Equal(10, data[-1].Latitude);
            Assert.Equal(24, data[100].Longitude);
            Assert.Equal(13, data[3].Latitude, 6);
            Assert.Equal(-90, data[3].Course, 6);
        }
    }
}
