/*
 * One work span. A session without EndTime is still open, so its duration runs to the current
 * local time.
 */
using System;

namespace FendeVel.TrialCheck
{
   public class WorkSession
   {
      public WorkSession() { }
      public WorkSession(DateTime date) => StartTime = date;

      public DateTime StartTime { get; set; }
      public DateTime? EndTime { get; set; }
      public TimeSpan GetDuration() => (EndTime ?? DateTime.Now) - StartTime;
   }
}
