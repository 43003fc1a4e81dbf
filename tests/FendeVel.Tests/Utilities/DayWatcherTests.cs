/*
 * Checks that each new DayWatcher session closes the previous one, and that implausible sessions
 * throw ArgumentOutOfRangeException.
 */
using System;
using FendeVel.TrialCheck;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class DayWatcherTests
    {
        [Fact]
        public void NormalSecondSessionClosesTheFirst()
        {
            var start = DateTime.Now.AddHours(-2);
            var watcher = new DayWatcher(start);

            watcher.AddSession(start.AddHours(1));

            Assert.Equal(2, watcher.GetSessionsCount());
            // The first session ends one second before the next one starts: with a start at 10:00
            // and the new session at 11:00, it ends at 10:59:59, while the newest session stays
            // open.
            Assert.Equal(start.AddHours(1).AddSeconds(-1), watcher.Sessions[0].EndTime);
            Assert.Null(watcher.Sessions[1].EndTime);
        }

        [Fact]
        public void ImplausibleSessionsThrow()
        {
            // A day already past 24 h of work
            var long_day = new DayWatcher(DateTime.Now.AddHours(-25));
            Assert.Throws<ArgumentOutOfRangeException>(() => long_day.AddSession(DateTime.Now));

            // A session starting before the last one
            var now = DateTime.Now;
            var backwards = new DayWatcher(now);
            Assert.Throws<ArgumentOutOfRangeException>(() => backwards.AddSession(now.AddMinutes(-1)));

            // More than 300 sessions
            var start = DateTime.Now.AddHours(-6);
            var many = new DayWatcher(start);
            // The constructor's start counts as a session, so 300 additions give 301 sessions and
            // the next addition is refused.
            for (var i = 1; i <= 300; i++) many.AddSession(start.AddMinutes(i));
            Assert.Equal(301, many.GetSessionsCount());
            Assert.Throws<ArgumentOutOfRangeException>(() => many.AddSession(start.AddMinutes(301)));
        }
    }
}
