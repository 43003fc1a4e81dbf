/*
 * Keeps a day's work sessions. AddSession closes the previous session and opens a new one, but
 * first throws through SendErrorMessage if the total exceeds 24 hours, more than 300 sessions
 * exist, or an existing session starts after the new date.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace FendeVel.TrialCheck
{
   public class DayWatcher
   {
      public List<WorkSession> Sessions { get; } = new List<WorkSession>();
      public DayWatcher() { }
      public DayWatcher(DateTime date)
      {
         Date = date.Date;
         Sessions = new List<WorkSession>() { new WorkSession(date) };
      }

      public DateTime Date { get; set; }
      public int GetSessionsCount() => Sessions.Count;
      public double GetSecondsByThisDay() => Sessions.Sum(session => session.GetDuration().TotalSeconds);
      private static int DayMaxSeconds = 24 * 60 * 60;

      private void CheckDaySessions()
      {
         if (GetSecondsByThisDay() > DayMaxSeconds)
            SendErrorMessage();
      }

      public void AddSession(DateTime date)
      {
         CheckDaySessions();
         if (Sessions.Count > 300) SendErrorMessage();
         if (Sessions.Contains(s => s.StartTime > date)) SendErrorMessage();

         var last = Sessions.LastOrDefault();
         // Ending one second before the new start keeps sessions from overlapping; for example, a
         // session from 09:00 added at 10:00 ends at 09:59:59.
         if (last != null) last.EndTime = date - TimeSpan.FromSeconds(1);
         Sessions.Add(new WorkSession(date));
      }

      private void SendErrorMessage()
      {
         Trace.WriteLine("TRIAL Error: Session error");
         throw new ArgumentOutOfRangeException("Session error");
      }
   }
}
