/*
 * Splits a recorded parameter container into individual flights and describes each one.
 * DivideFlights and DivideFlightsAsync read the needed parameters, find breaks in the frame
 * counter, cut the recording into segments between those breaks, keep segments with at least two
 * gear samples, split them further at flight-phase or engine events, handle a recording whose end
 * continues into its start (gluing), add a whole-recording flight when nothing was found, and then
 * drop rudiments. Starts and finishes travel as two float lists paired by index, and several steps
 * change them in place. ParametersForFlights turns each pair into a FlightSelection with airports,
 * flight and tail numbers and UTC times, while GetFrameCounterInfo reports the recording's first
 * and last counter values and its UTC start and end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MathCore;
using FendeVel.ContainerCore;
using FendeVel.Database;
using static FendeVel.Database.AlgorithmsAirport;
// ReSharper disable InlineOutVariableDeclaration

namespace FendeVel.ExpressCore
{
  /// <summary>Алгоритмы разделения полётов</summary>
  public static class AlgorithmsFlightDividing
  {
    /// <summary>
    /// Truncates the parameter's StartValue to an int; GetLastIntValue below does the same with
    /// EndValue.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)] private static int GetFirstIntValue(this Parameter p) => (int)p.Values.StartValue;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] private static int GetLastIntValue(this Parameter p) => (int)p.Values.EndValue;

    /// <summary>Получить первый и последний значения счётчика кадров, а так же время полёта</summary>
    /// <param name="DPC">Контейнер параметров</param>
    public static (int FirstCounter, int LastCounter, DateTime StartDateTime, DateTime EndDateTime) GetFrameCounterInfo(ParametersContainer DPC)
    {
      // The catalog supplies the parameter objects, and the values are taken from them only after
      // ReadParams has filled them.
      var cat = new AlgorithmsParametersCatalog(DPC);
      var Date_Day = cat.Date_Day;
      var Date_Month = cat.Date_Month;
      var Date_Year = cat.Date_Year;
      var UTC_Hours = cat.UTC_Hours;
      var UTC_Minutes = cat.UTC_Minutes;
      var UTC_Seconds = cat.UTC_Seconds;
      var Frame_Counter = cat.Frame_Counter;
      // One ReadParams call loads all seven parameters before any first or last value is taken
      // from them.
      DPC.ReadParams(Frame_Counter, Date_Day, Date_Month, Date_Year, UTC_Hours, UTC_Minutes, UTC_Seconds);

      // Counter values at the first and last registered samples of the recording.
      var first_counter = Frame_Counter.GetFirstIntValue();
      var last_counter = Frame_Counter.GetLastIntValue();

      var start_day = Date_Day.GetFirstIntValue();
      var start_month = Date_Month.GetFirstIntValue();
      var start_year = Date_Year.GetFirstIntValue();

      var start_hour = UTC_Hours.GetFirstIntValue();
      var start_minute = UTC_Minutes.GetFirstIntValue();
      var start_second = UTC_Seconds.GetFirstIntValue();

      var end_day = Date_Day.GetLastIntValue();
      var end_month = Date_Month.GetLastIntValue();
      var end_year = Date_Year.GetLastIntValue();

      var end_hour = UTC_Hours.GetLastIntValue();
      var end_minute = UTC_Minutes.GetLastIntValue();
      var end_second = UTC_Seconds.GetLastIntValue();

      // The stored year is added to 2000, so 23 gives 2023. DateTime throws
      // ArgumentOutOfRangeException for any field out of range, such as a month of 0, and this
      // method does not catch it.
      var date_start = new DateTime(2000 + start_year, start_month, start_day, start_hour, start_minute, start_second);
      var date_end = new DateTime(2000 + end_year, end_month, end_day, end_hour, end_minute, end_second);
      
      return (first_counter, last_counter, date_start, date_end);
    }


    /// <summary>Асинхронный метод получения первого и последнего значения счётчика кадров, а так же время полёта</summary>
    /// <param name="DPC">Контейнер параметров</param>
    public static async Task<(int FirstCounter, int LastCounter, DateTime StartDateTime, DateTime EndDateTime)>
      GetFrameCounterInfoAsync(ParametersContainer DPC, CancellationToken Cancel = default)
    {
      // Gives the same result as GetFrameCounterInfo; here the read is awaited and can be
      // cancelled through Cancel, and the 2000 offset is added while the year is read.
      var cat = new AlgorithmsParametersCatalog(DPC);
      var day = cat.Date_Day;
      var month = cat.Date_Month;
      var year = cat.Date_Year;
      var hour = cat.UTC_Hours;
      var minute = cat.UTC_Minutes;
      var seccond = cat.UTC_Seconds;
      var frame_counter = cat.Frame_Counter;
      // ConfigureAwait(false) lets the rest of the method continue on any thread.
      await DPC.ReadParamsAsync(Cancel, frame_counter, day, month, year, hour, minute, seccond).ConfigureAwait(false);

      var first_counter = frame_counter.GetFirstIntValue();
      var last_counter = frame_counter.GetLastIntValue();

      var start_day = day.GetFirstIntValue();
      var start_month = month.GetFirstIntValue();
      var start_year = year.GetFirstIntValue() + 2000;

      var start_hour = hour.GetFirstIntValue();
      var start_minute = minute.GetFirstIntValue();
      var start_second = seccond.GetFirstIntValue();

      var end_day = day.GetLastIntValue();
      var end_month = month.GetLastIntValue();
      var end_year = year.GetLastIntValue() + 2000;

      var end_hour = hour.GetLastIntValue();
      var end_minute = minute.GetLastIntValue();
      var end_second = seccond.GetLastIntValue();

      // As in the synchronous version, invalid date or time fields make DateTime throw
      // ArgumentOutOfRangeException.
      var date_start = new DateTime(start_year, start_month, start_day, start_hour, start_minute, start_second);
      var date_end = new DateTime(end_year, end_month, end_day, end_hour, end_minute, end_second);

      return (first_counter, last_counter, date_start, date_end);
    }


    /// <summary>Метод, разделяющий все вылеты на контейнере параметров DPC</summary>
    /// <param name="DPC">Контейнер параметров, которые нужно разделить на полёты</param>
    public static FlightSelection[] DivideFlights(ParametersContainer DPC)
    {
      // The pipeline order matters: breaks, then segments, then event splits, sorting, gluing, the
      // single-flight fallback, rudiment removal, and finally the flight records.
      if(DPC is null) throw new ArgumentNullException(nameof(DPC));
      // Recording length in seconds; the float sample times are compared against it, and several
      // steps use its integer part.
      var max_time = DPC.MaxSeconds;
      // Loads every needed parameter in one read; the returned catalog is handed to
      // ParametersForFlights at the end.
      var parameters = InitializeParameters(DPC, out var HBar, out var FrameCounter, out var LeftGearWoW, out var Latitude,
        out var Longitude, out var FlightPhase, out var LeftEngien);
      // With no frame-counter samples there is nothing to cut, so an empty array is returned;
      // later steps index the first and last counter samples and would fail on an empty array.
      if(FrameCounter.Values.ValuesCount == 0) return Array.Empty<FlightSelection>();
      // Values and times come from the same registered samples, so index k of each array describes
      // one sample.
      var FrameCounterValues = FrameCounter.GetValues().ToArray();
      var FrameCounterTimes = FrameCounter.GetValuesT().ToArray();
      var LeftGearWoWTime = LeftGearWoW.GetValuesT().ToArray();
      var LeftEngStop = LeftEngien.GetValues().ToArray();
      var LeftEngStopTime = LeftEngien.GetValuesT().ToArray();
      // Dar is true when FlightPhase has any samples; in that case only FlightPhaseOff is filled,
      // otherwise only EngineOff, and the loops below follow that choice.
      DarQarAdditionalInterrupt(FlightPhase, LeftEngStop, LeftEngStopTime, out var EngineOff, out var FlightPhaseOff, out var Dar);
      // Sorted break times, which always include 0 and the integer recording length as bounds;
      // Gluing tells whether the counter at the start continues from the counter at the end.
      var FrameCounterInterrupts = FrameCounterInterruptTimes(max_time, FrameCounterValues, FrameCounterTimes, FrameCounter, out var Gluing);
      // Gives one candidate flight for each pair of neighbouring breaks that has at least two gear
      // samples between them.
      GetFlightsTimes(max_time, FrameCounterInterrupts, LeftGearWoWTime, out var StartTime, out var FinishTime);
      // Each event can split a candidate flight by appending a new start and a new finish to the
      // ends of the lists, so the lists may be out of order until they are sorted.
      if(Dar) foreach(var interrupt in FlightPhaseOff) AdditionalInterraction(max_time, interrupt, StartTime, FinishTime, LeftGearWoWTime, FrameCounterInterrupts, Gluing);
      else foreach(var interrupt in EngineOff) AdditionalInterraction(max_time, interrupt, StartTime, FinishTime, LeftGearWoWTime, FrameCounterInterrupts, Gluing);
      // Shrinking the capacity only releases unused space; the contents do not change.
      StartTime.Capacity = StartTime.Count;
      FinishTime.Capacity = FinishTime.Count;
      // Starts and finishes are sorted separately so that the i-th start pairs with the i-th
      // finish again. For example, flight 120–7200 split at 3600 ends up as starts [120, 3605] and
      // finishes [3600, 7200].
      StartTime.Sort();
      FinishTime.Sort();
      // Runs before SingleFlight, so a flight glued across the end of the recording stops the
      // whole-recording fallback from being added.
      if(Gluing) GluingOfFlights(DPC, FrameCounterInterrupts, LeftGearWoWTime, StartTime, FinishTime);
      // Adds a flight covering the whole recording only when no flight has been found so far.
      SingleFlight(DPC, LeftGearWoWTime, StartTime, FinishTime);
      // Rudiments are checked against the same event list that was used for splitting.
      // AirctaftInFlight may also move starts inside StartTime here.
      RudimentSearch(DPC.MaxSeconds, HBar, LeftGearWoWTime, LeftGearWoW, Dar ? FlightPhaseOff : EngineOff, StartTime, FinishTime,
        out var RudimentStartTimes, out var RudimentFinishTimes);
      // Except filters starts and finishes independently and by value: it drops every entry equal
      // to a rudiment time and also removes repeated values, and the remaining lists are again
      // paired by position.
      if(RudimentStartTimes.Length != 0)
      {
        StartTime = StartTime.Except(RudimentStartTimes).ToList();
        FinishTime = FinishTime.Except(RudimentFinishTimes).ToList();
      }
      // Builds the FlightSelection array; this call also clamps the time lists in place.
      return ParametersForFlights(DPC, StartTime, FinishTime, parameters);
    }


    /// <summary>Асинхронный метод, разделяющий все вылеты на контейнере параметров DPC</summary>
    /// <param name="DPC">Контейнер параметров, которые нужно разделить на полёты</param>
    /// <param name="Cancel">Токен отмены</param>
    public static async Task<FlightSelection[]> DivideFlightsAsync(ParametersContainer DPC,
      IProgress<(double Progress, string Description)> Progress = default, CancellationToken Cancel = default)
    {
      // Runs the same pipeline as DivideFlights, but the parameter read is awaited, can be
      // cancelled and reports progress.
      if(DPC is null) throw new ArgumentNullException(nameof(DPC));
      var max_time = DPC.MaxSeconds;

      // The gear slot of this tuple holds the parameter named "Gear_compressed" instead of
      // Left_Gear_WOW, so gear times in this path come from that parameter.
      var (parameters, HBar, FrameCounter, LeftGearWoW, FlightPhase, LeftEngien) = await
        InitializeParametersAsync(DPC, Progress, Cancel).ConfigureAwait(false);

      if(FrameCounter.Values.ValuesCount==0) return Array.Empty<FlightSelection>();

      var FrameCounterValues      = FrameCounter.GetValues().ToArray();
      var FrameCounterTimes       = FrameCounter.GetValuesT().ToArray();
      var LeftGearWoWTime         = LeftGearWoW.GetValuesT().ToArray();
      var LeftEngStop             = LeftEngien.GetValues().ToArray();
      var LeftEngStopTime         = LeftEngien.GetValuesT().ToArray();

      DarQarAdditionalInterrupt(FlightPhase, LeftEngStop, LeftEngStopTime, out var EngineOff, out var FlightPhaseOff, out var Dar);
      var FrameCounterInterrupts = FrameCounterInterruptTimes(max_time, FrameCounterValues, FrameCounterTimes, FrameCounter, out var Gluing);
      GetFlightsTimes(max_time, FrameCounterInterrupts, LeftGearWoWTime, out var StartTime, out var FinishTime);
      if(Dar) foreach(var interrupt in FlightPhaseOff) AdditionalInterraction(max_time, interrupt, StartTime, FinishTime, LeftGearWoWTime, FrameCounterInterrupts, Gluing);
      else foreach(var interrupt in EngineOff) AdditionalInterraction(max_time, interrupt, StartTime, FinishTime, LeftGearWoWTime, FrameCounterInterrupts, Gluing);
      // TrimExcess may release unused capacity; the contents of the lists stay the same.
      StartTime.TrimExcess();
      FinishTime.TrimExcess();
      StartTime.Sort();
      FinishTime.Sort();
      if(Gluing) GluingOfFlights(DPC, FrameCounterInterrupts, LeftGearWoWTime, StartTime, FinishTime);
      SingleFlight(DPC, LeftGearWoWTime, StartTime, FinishTime);
      RudimentSearch(DPC.MaxSeconds, HBar, LeftGearWoWTime, LeftGearWoW, Dar ? FlightPhaseOff : EngineOff, StartTime, FinishTime,
        out var RudimentStartTimes, out var RudimentFinishTimes);
      if(RudimentStartTimes.Length != 0)
      {
        StartTime = StartTime.Except(RudimentStartTimes).ToList();
        FinishTime = FinishTime.Except(RudimentFinishTimes).ToList();
      }
      // Airport lookups for each flight are awaited one after another inside this call.
      return await ParametersForFlightsAsync(DPC, StartTime, FinishTime, parameters, Cancel);
    }


    /// <summary>Инициализация всех параметров для алгоритмов</summary>
    /// <param name="DPC">Контейнер всех параметров</param>
    /// <returns>Возвращает контейнер AlgorithmsParameters</returns>
    private static AlgorithmsParametersCatalog InitializeParameters(ParametersContainer DPC,
      out Parameter HBar, out Parameter FrameCounter, out Parameter LeftGearWoW, out Parameter Latitude, out Parameter Longitude,
      out Parameter FlightPhase, out Parameter LeftEngien)
    {
      // The out parameters are the same objects passed to ReadParams below, so they hold values
      // once this method returns.
      var Parameters = new AlgorithmsParametersCatalog(DPC);
      HBar = Parameters.Hbaro_L;
      FrameCounter = Parameters.Frame_Counter;
      LeftGearWoW = Parameters.Left_Gear_WOW;
      Latitude = Parameters.Latitude;
      Longitude = Parameters.Longitude;
      var DateDay = Parameters.Date_Day;
      var DateMonth = Parameters.Date_Month;
      var DateYear = Parameters.Date_Year;
      // Flight and tail number parts are read here so that GetFlightNumber and GetTailNumber can
      // be called on the catalog later. The date and UTC fields are read for ParametersForFlights.
      var FlightNum1 = Parameters.Flight_Num1;
      var FlightNum2 = Parameters.Flight_Num2;
      var FlightNum3 = Parameters.Flight_Num3;
      var FlightNum4 = Parameters.Flight_Num4;
      var FlightNum5 = Parameters.Flight_Num5;
      var FlightNum6 = Parameters.Flight_Num6;
      var FlightNum7 = Parameters.Flight_Num7;
      var FlightNum8 = Parameters.Flight_Num8;

      var TailNum1 = Parameters.Tail_Num1;
      var TailNum2 = Parameters.Tail_Num2;
      var TailNum3 = Parameters.Tail_Num3;
      var TailNum4 = Parameters.Tail_Num4;
      var TailNum5 = Parameters.Tail_Num5;
      var TailNum6 = Parameters.Tail_Num6;
      var TailNum7 = Parameters.Tail_Num7;
      var TailNum8 = Parameters.Tail_Num8;
      var TailNum9 = Parameters.Tail_Num9;

      var UTC_Hours = Parameters.UTC_Hours;
      var UTC_Minutes = Parameters.UTC_Minutes;
      var UTC_Seconds = Parameters.UTC_Seconds;
      FlightPhase = Parameters.FlightPhase;
      LeftEngien = Parameters.Left_Engine_SOV_Closed;
      // This single ReadParams call loads every parameter listed; the later steps only read values
      // from these objects.
      DPC.ReadParams(
        DateDay,
        DateMonth,
        DateYear,
        LeftEngien,
        HBar,
        FrameCounter,
        LeftGearWoW,
        Latitude,
        Longitude,
        DateDay,
        DateMonth,
        DateYear,
        FlightNum1,
        FlightNum2,
        FlightNum3,
        FlightNum4,
        FlightNum5,
        FlightNum6,
        FlightNum7,
        FlightNum8,
        TailNum1,
        TailNum2,
        TailNum3,
        TailNum4,
        TailNum5,
        TailNum6,
        TailNum7,
        TailNum8,
        TailNum9,
        UTC_Hours,
        UTC_Minutes,
        UTC_Seconds,
        FlightPhase);
      return Parameters;
    }

    /// <summary>Асинхронный метод инициализации всех параметров для алгоритмов</summary>
    /// <param name="DPC">Контейнер всех параметров</param>
    private static async Task<(AlgorithmsParametersCatalog Parameters, Parameter HBar, Parameter FrameCounter,
        Parameter LeftGearWoW, Parameter FlightPhase, Parameter LeftEngien)>
      InitializeParametersAsync(ParametersContainer DPC, IProgress<(double Progress, string Description)> Progress,
        CancellationToken Cancel)
    {
      // Mirrors InitializeParameters, adding progress reporting, cancellation and the by-name gear
      // parameter.
      var Parameters = new AlgorithmsParametersCatalog(DPC);
      var HBar = Parameters.Hbaro_L;
      var FrameCounter = Parameters.Frame_Counter;
      var LeftGearWoW = Parameters.Left_Gear_WOW;
      var Latitude = Parameters.Latitude;
      var Longitude = Parameters.Longitude;
      var DateDay = Parameters.Date_Day;
      var DateMonth = Parameters.Date_Month;
      var DateYear = Parameters.Date_Year;

      var FlightNum1 = Parameters.Flight_Num1;
      var FlightNum2 = Parameters.Flight_Num2;
      var FlightNum3 = Parameters.Flight_Num3;
      var FlightNum4 = Parameters.Flight_Num4;
      var FlightNum5 = Parameters.Flight_Num5;
      var FlightNum6 = Parameters.Flight_Num6;
      var FlightNum7 = Parameters.Flight_Num7;
      var FlightNum8 = Parameters.Flight_Num8;

      var TailNum1 = Parameters.Tail_Num1;
      var TailNum2 = Parameters.Tail_Num2;
      var TailNum3 = Parameters.Tail_Num3;
      var TailNum4 = Parameters.Tail_Num4;
      var TailNum5 = Parameters.Tail_Num5;
      var TailNum6 = Parameters.Tail_Num6;
      var TailNum7 = Parameters.Tail_Num7;
      var TailNum8 = Parameters.Tail_Num8;
      var TailNum9 = Parameters.Tail_Num9;

      var UTC_Hours = Parameters.UTC_Hours;
      var UTC_Minutes = Parameters.UTC_Minutes;
      var UTC_Seconds = Parameters.UTC_Seconds;
      var FlightPhase = Parameters.FlightPhase;
      // Looked up by name in DPC rather than through the catalog; it is read with the rest and
      // returned in the gear slot.
      var Gear_compressed = DPC["Gear_compressed"];
      var LeftEngien = Parameters.Left_Engine_SOV_Closed;

      // Divides the read's integer progress value by 100 and keeps its text, so 45 becomes 0.45.
      var ReadParamsProgress = Progress.Select(((int, string) v) => (v.Item1 / 100d, v.Item2));
      await DPC.ReadParamsAsync(ReadParamsProgress, Cancel,
        DateDay,
        DateMonth,
        DateYear,
        LeftEngien,
        HBar,
        FrameCounter,
        LeftGearWoW,
        Gear_compressed,
        Latitude,
        Longitude,
        DateDay,
        DateMonth,
        DateYear,
        FlightNum1,
        FlightNum2,
        FlightNum3,
        FlightNum4,
        FlightNum5,
        FlightNum6,
        FlightNum7,
        FlightNum8,
        TailNum1,
        TailNum2,
        TailNum3,
        TailNum4,
        TailNum5,
        TailNum6,
        TailNum7,
        TailNum8,
        TailNum9,
        UTC_Hours,
        UTC_Minutes,
        UTC_Seconds,
        FlightPhase
      ).ConfigureAwait(false);
      return (Parameters, HBar, FrameCounter, Gear_compressed, FlightPhase, LeftEngien);
    }

    /// <summary>Получить значения параметра</summary>
    /// <param name="p">Параметр</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static IEnumerable<float> GetValues(this Parameter p) => p.Values.RegistredValues.Select(l => l.Value);

    /// <summary>Получить значения времени параметра</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static IEnumerable<float> GetValuesT(this Parameter p) => p.Values.RegistredValues.Select(l => l.Time);

    /// <summary>
    /// Метод, ищущий ошибки записи, подразумевающие под собой неиспользование résumé маркера перед ним,
    /// и ищущий участки, которые начинались, но не закончились.
    /// </summary>
    /// <param name="HBar">Параметр барометрической высоты</param>
    /// <param name="GearWoWTime">Массив значений времени ОШ левой стойки шасси</param>
    /// <param name="GearWoW">Параметр ОШ левой стойки шасси</param>
    /// <param name="Interrupts">Массив моментов, сигнализирующих о конце полёта</param>
    /// <param name="FlightStartTime">Начало полётов</param>
    /// <param name="FlightFinishTime">Конец полётов</param>
    /// <param name="RudimentListStart">Незавершённые полёты, начало</param>
    /// <param name="RudimentListFinish">Незавершённые полёты, конец</param>
    private static void RudimentSearch(double MaxTime, Parameter HBar, float[] GearWoWTime, Parameter GearWoW, float[] Interrupts,
      IList<float> FlightStartTime, IReadOnlyList<float> FlightFinishTime,
      out float[] RudimentListStart, out float[] RudimentListFinish)
    {
      if(FlightStartTime is null) throw new ArgumentNullException(nameof(FlightStartTime));
      if(GearWoWTime is null) throw new ArgumentNullException(nameof(GearWoWTime));
      if(FlightFinishTime is null) throw new ArgumentNullException(nameof(FlightFinishTime));
      if(HBar is null) throw new ArgumentNullException(nameof(HBar));
      if(GearWoW is null) throw new ArgumentNullException(nameof(GearWoW));
      if(Interrupts is null) throw new ArgumentNullException(nameof(Interrupts));
      // Rudiment starts and finishes, collected as parallel lists in the order they are found.
      var RStart = new List<float>();
      var RFinish = new List<float>();
      // FlightStartTime and FlightFinishTime are indexed by the same i, so the two lists must be
      // the same length.
      for(var i = 0; i < FlightStartTime.Count; i++)
      {
        // Set when the flight has too few gear samples inside it, or no barometric height sample
        // above 3000 inside it.
        bool FlagBreak = false;
        // Reads the gear value 120 s after the start; the MaxTime test keeps that read inside the
        // recording. When the value is 0, AirctaftInFlight decides the flight's fate instead of
        // the checks below.
        if(FlightStartTime[i] + 120 < MaxTime && GearWoW[FlightStartTime[i] + 120] == 0) AirctaftInFlight(i, FlightStartTime, FlightFinishTime, RStart, RFinish, GearWoW, Interrupts);
        else
        {
          var GearCount = 0;
          // A start later than its finish marks a flight glued across the end of the recording, so
          // any time after the start or before the finish counts as inside it.
          var startTime = FlightStartTime[i];
          var endTime = FlightFinishTime[i];
          foreach(var t in GearWoWTime)
            if(startTime < endTime) { if(t > startTime && t < endTime) GearCount++; }
            else if(t > startTime || t < endTime) GearCount++;
          // With fewer than two gear samples inside, the flight is a rudiment and its height is
          // never examined.
          if(GearCount < 2) FlagBreak = true;
          // Any height sample above 3000 inside the flight clears FlagBreak and stops the scan;
          // otherwise the last sample leaves FlagBreak set. With no height samples at all,
          // FlagBreak stays false and the flight is kept. For example, heights 500 at 200 s and
          // 3500 at 1000 s keep flight 120–3600.
          if(!FlagBreak) foreach(var (hBarTime, hBarValue) in HBar.Values.RegistredValues)
              if(startTime < endTime)
              {
                if(hBarTime > startTime && hBarTime < endTime && hBarValue > 3000)
                {
                  FlagBreak = false;
                  break;
                }
                FlagBreak = true;
              }
              else
              {
                if((hBarTime > startTime || hBarTime < FlightFinishTime[i]) && hBarValue > 3000)
                {
                  FlagBreak = false;
                  break;
                }
                FlagBreak = true;
              }

          if(FlagBreak == false) continue;
          RStart.Add(FlightStartTime[i]);
          RFinish.Add(FlightFinishTime[i]);
        }
      }

      RudimentListStart = RStart.ToArray();
      RudimentListFinish = RFinish.ToArray();
    }

    /// <summary>Метод, в котором происходит анализ, состоит ли вылет из нескольких вылетов</summary>
    private static void AirctaftInFlight(int Index, IList<float> FlightStartTime, IReadOnlyList<float> FlightFinishTime, ICollection<float> RudimentListStart, ICollection<float> RudimentListFinish, Parameter GearWoW, IEnumerable<float> Interrupts)
    {
      if(FlightStartTime is null) throw new ArgumentNullException(nameof(FlightStartTime));
      if(FlightFinishTime is null) throw new ArgumentNullException(nameof(FlightFinishTime));
      if(RudimentListStart is null) throw new ArgumentNullException(nameof(RudimentListStart));
      if(RudimentListFinish is null) throw new ArgumentNullException(nameof(RudimentListFinish));
      if(GearWoW is null) throw new ArgumentNullException(nameof(GearWoW));
      if(Interrupts is null) throw new ArgumentNullException(nameof(Interrupts));
      // Only events strictly between the flight's start and finish are used; for a glued flight,
      // whose start is later than its finish, no event qualifies.
      foreach(var inter in Interrupts)
        if(!(inter <= FlightStartTime[Index] || inter >= FlightFinishTime[Index]))
        {
          var GearCount = 0;
          // Counts gear samples after the event and before the flight finish.
          foreach(var t in GearWoW.Values.RegistredValues.Select(v => v.Time))
            if(t > inter && t < FlightFinishTime[Index])
              GearCount++;
          // With fewer than two gear transitions after the event, or the gear reading 0 120 s
          // after it, the flight is marked a rudiment. The loop then goes on to later events, so
          // the same pair can be added more than once; a later event that starts the flight
          // withdraws those marks.
          if(GearCount < 2)
          {
            RudimentListStart.Add(FlightStartTime[Index]);
            RudimentListFinish.Add(FlightFinishTime[Index]);
          }
          else if(GearWoW[inter + 120] == 0)
          {
            RudimentListStart.Add(FlightStartTime[Index]);
            RudimentListFinish.Add(FlightFinishTime[Index]);
          }
          else
          {
            while(RudimentListStart.Remove(FlightStartTime[Index])) RudimentListFinish.Remove(FlightFinishTime[Index]);
            // The while above clears every mark that earlier events left for this start, one
            // finish per start. The start then moves to the event, which the caller sees because
            // the list is shared. For example, flight 120–7200 with event 2000, gear samples at
            // 2100 and 6900 and a non-zero gear value at 2120 becomes 2000–7200.
            FlightStartTime[Index] = inter;
            break;
          }
        }
    }

    /// <summary>Метод, через который происходит склейка полётов</summary>
    private static void GluingOfFlights(ParametersContainer DPC, float[] FrameCounterInterrupts, float[] LeftGearTime,
      IList<float> FlightStartTime, IList<float> FlightFinishTime)
    {
      if(FrameCounterInterrupts is null) throw new ArgumentNullException(nameof(FrameCounterInterrupts));
      if(LeftGearTime is null) throw new ArgumentNullException(nameof(LeftGearTime));
      if(FlightStartTime is null) throw new ArgumentNullException(nameof(FlightStartTime));
      if(FlightFinishTime is null) throw new ArgumentNullException(nameof(FlightFinishTime));
      // Three exclusive cases. With no flights, add a flight from the second-to-last break to the
      // first real break. Otherwise, if there are more than two breaks and the first start is 120
      // (what GetFlightsTimes gives after break 0) or 0, move that start to 120 past the
      // second-to-last break, or 120 past the last start if that is later. Otherwise pull the last
      // finish back to the first real break, or to 120 past the first start when that break lies
      // beyond it. Nothing is re-sorted, so partners keep their index.
      if(FlightStartTime.Count == 0 && FrameCounterInterrupts.Length > 1)
      {
        var firstPart = false;
        var secondPart = false;
        foreach(var t in LeftGearTime)
        {
          // Both sides of the join need a gear sample: one after the second-to-last break and
          // before the recording length, and one before the first real break.
          if(t < DPC.MaxSeconds && t > FrameCounterInterrupts[^2]) firstPart = true;
          if(t < FrameCounterInterrupts[1]) secondPart = true;
          if(firstPart && secondPart) break;
        }
        if(!(firstPart && secondPart)) return;
        // The start here is later than the finish; for breaks [0, 900, 6000, 7200] the pair is
        // 6000–900. RudimentSearch treats such a pair as wrapping from the end into the start, and
        // ParametersForFlights uses its finish as the middle time.
        FlightStartTime.Add(FrameCounterInterrupts[^2]);
        FlightFinishTime.Add(FrameCounterInterrupts[1]);
      }
      else if(FlightStartTime.Count > 0 && FrameCounterInterrupts.Length > 2 && (FlightStartTime[0] == 120 || FlightStartTime[0] == 0))
        FlightStartTime[0] = FrameCounterInterrupts[^2] + 120 < FlightStartTime[^1]
          ? FlightStartTime[^1] + 120
          : FrameCounterInterrupts[^2] + 120;
      else if(FrameCounterInterrupts.Length > 2 && FlightFinishTime.Count > 0)
        FlightFinishTime[^1] = FrameCounterInterrupts[1] > FlightStartTime[0] ? FlightStartTime[0] + 120 : FrameCounterInterrupts[1];
    }

    /// <summary>Метод, в котором проходит обработка прерываний записи данных бортсистемой</summary>
    /// <param name="MaxTime">Время полёта</param>
    /// <param name="InterruptTime">Время прерывания</param>
    /// <param name="FlightStartTime">Время начала полёта</param>
    /// <param name="FlightFinishTime">Время конца полёта</param>
    /// <param name="GearWoWTimes">Время изменения параметра шасси</param>
    /// <param name="FameCounterInterruptsTimes">Время прерывания записи параметров бортсистемой</param>
    /// <param name="Gluing">Переменная, отвечающая за склейку полётов</param>
    private static void AdditionalInterraction(double MaxTime, float InterruptTime, List<float> FlightStartTime, List<float> FlightFinishTime, float[] GearWoWTimes, float[] FameCounterInterruptsTimes, bool Gluing)
    {
      if(FlightStartTime is null) throw new ArgumentNullException(nameof(FlightStartTime));
      if(FlightFinishTime is null) throw new ArgumentNullException(nameof(FlightFinishTime));
      if(GearWoWTimes is null) throw new ArgumentNullException(nameof(GearWoWTimes));
      if(FameCounterInterruptsTimes is null) throw new ArgumentNullException(nameof(FameCounterInterruptsTimes));
      // flight_count is taken before the loop, so flights appended by this call are not examined
      // again for the same event.
      var flight_count = FlightStartTime.Count;
      if(flight_count==0) return;
      // Both counters are declared once per call, outside the flight loop, so they go on counting
      // across every flight that contains the event. The flags are set only on the pass where a
      // count reaches exactly 2.
      var countStart = 0;
      var countEnd = 0;
      for(var j = 0; j < flight_count; j++)
      {
        var flightStart = FlightStartTime[j];
        // An event within the last 120 s of a flight does not split it.
        var flightEnd = FlightFinishTime[j] - 120;
        if(InterruptTime > flightStart && InterruptTime < flightEnd)
        {
          var isFlightStart = false;
          var isFlightEnd = false;
          foreach(var gearrTime in GearWoWTimes)
          {
            if(gearrTime < InterruptTime && gearrTime > flightStart)
            {
              countStart++;
              if(countStart == 2) isFlightStart = true;
            }
            if(gearrTime < FlightFinishTime[j] && gearrTime > InterruptTime)
            {
              countEnd++;
              if(countEnd == 2) isFlightEnd = true;
            }
            // With gluing, a flight that ends at the recording length also counts gear samples
            // before the first real break as after the event. For other flights, when the first
            // flight starts at 0, gear samples later than the last break count as before the
            // event.
            if(Gluing)
            {
              if((int)MaxTime == (int)FlightFinishTime[j])
              {
                // A second break time is needed to compare against; without one, the sample adds
                // nothing more.
                if(FameCounterInterruptsTimes.Length < 2) continue;
                if(FameCounterInterruptsTimes[1] <= gearrTime) continue;
                countEnd++;
                if(countEnd == 2) isFlightEnd = true;
              }
              else
              {
                if(FlightStartTime[0] != 0) continue;
                if(gearrTime <= FameCounterInterruptsTimes[^1]) continue;
                countStart++;
                if(countStart == 2) isFlightStart = true;
              }
            }
          }
          // A split needs at least two gear samples on each side of the event.
          if(!isFlightStart || !isFlightEnd) continue;
          // The new start is 5 s after the event and the new finish is at the event. For flight
          // 120–7200 and event 3600 this appends start 3605 and finish 3600, which the caller's
          // sort pairs as 120–3600 and 3605–7200.
          FlightStartTime.Add(InterruptTime + 5f);
          FlightFinishTime.Add(InterruptTime);
        }
      }
    }

    /// <summary>Метод, в котором происходит обработка исключительного случая
    /// единственного полёта (самый простой если так можно сказать)</summary>
    /// <param name="DPC">Контейнер параметров ВБПФД</param>
    /// <param name="LeftGearTime">Массив значений времени ОШ левой стойки шасси</param>
    /// <param name="FlightStartTime">Начало полётов</param>
    /// <param name="FlightFinishTime">Конец полётов</param>
    private static void SingleFlight(ParametersContainer DPC, IEnumerable<float> LeftGearTime, ICollection<float> FlightStartTime, ICollection<float> FlightFinishTime)
    {
      // Does nothing when an earlier step has already produced a flight.
      if(FlightStartTime.Count > 0) return;
      var max_time = DPC.MaxSeconds;
      // Needs at least two gear samples strictly between 1 s and the recording length.
      if(!LeftGearTime.Where(t => t > 1 && t < max_time).Skip(1).Any()) return;
      FlightStartTime.Add(0);
      // The finish is 5 s before the integer recording length, so 7200.7 s gives 7195.
      FlightFinishTime.Add((int)max_time - 5.0f);
    }

    /// <summary>Метод, в котором находится время полётов и заносится в контейнеры</summary>
    private static void GetFlightsTimes(double MaxTime, IReadOnlyList<float> FrameCounterInterruptTimes, IReadOnlyCollection<float> GearWoWTime, out List<float> FlightStartTime, out List<float> FlightFinishTime)
    {
      if(FrameCounterInterruptTimes is null) throw new ArgumentNullException(nameof(FrameCounterInterruptTimes));
      if(GearWoWTime is null) throw new ArgumentNullException(nameof(GearWoWTime));
      FlightStartTime = new List<float>(FrameCounterInterruptTimes.Count);
      FlightFinishTime = new List<float>(FrameCounterInterruptTimes.Count);
      var intMaxTime = (int)MaxTime;
      // Each neighbouring pair of break times is a candidate segment.
      for(var i = 0; i < FrameCounterInterruptTimes.Count - 1; i++)
      {
        var begin = FrameCounterInterruptTimes[i];
        var end = FrameCounterInterruptTimes[i + 1];
        // Skip(1).Any() is true only when at least two gear samples lie strictly inside the
        // segment.
        if(!GearWoWTime.Where(t => t > begin && t < end).Skip(1).Any()) continue;
        // The start moves 120 s past the break, except within the last 120 s of the recording,
        // where it is clamped to the integer length. Breaks [0, 3600, 7200] with gear samples at
        // 300, 3400, 4000 and 7000 give 120–3600 and 3720–7200.
        var startFlight = begin >= intMaxTime - 120 ? intMaxTime: begin + 120;
        FlightStartTime.Add(startFlight);
        FlightFinishTime.Add(end);
      }
    }

    /// <summary>Метод, в котором считываются значения счётчика записи параметров.
    /// Анализ состоит в нахождении интервала, несоответствующего стандартныи
    /// 0, 1, 2(счётчик записи инкрементируется каждые 52 мс)/сдвигу в конце.
    /// Существует несколько особенностей записи некоторых ВС, например, когда
    /// при остановке ВД запись на неске секунд приостанавливается.
    /// Решить эту проблему можно с помощью индивидуального подхода</summary>
    private static float[] FrameCounterInterruptTimes(double MaxTime, IReadOnlyList<float> FrameCounterValues, IReadOnlyList<float> FrameCounterTimes, Parameter FrameCounter, out bool Gluing)
    {
      // 0 is put in as a bound so the stretch before the first break is a candidate segment too.
      var FrameCounterInterrupts = new List<float>(FrameCounterValues.Count) { 0 };
      for(var i = 0; i < FrameCounterValues.Count - 1; i++)
      {
        var FrameCounter1 = (int)FrameCounterValues[i];
        var Delta = (int)FrameCounterValues[i + 1] - FrameCounter1;
        // A step of 1 or 2 between neighbouring samples is normal, and any other step marks a
        // break at the earlier sample's time. A value of 4095 is never followed by a break, so the
        // counter may fall back to a low value after it. Values 10, 11, 13, 500 at times 1, 2, 3,
        // 4 give a break at 3.
        if(Delta != 1 && Delta != 2 && FrameCounter1 != 4095)
          FrameCounterInterrupts.Add(FrameCounterTimes[i]);
      }
      // The last sample's time is also a break, unless the step from the last value to the first
      // value is 1 or 2 or that time is already listed.
      var timeOfLastCounterWrite = FrameCounterTimes[^1];
      var delta = (int)FrameCounterValues[0] - (int)FrameCounterValues[^1];
      if(!FrameCounterInterrupts.Contains(timeOfLastCounterWrite) && delta != 1 && delta != 2)
        FrameCounterInterrupts.Add(timeOfLastCounterWrite);
      // The integer recording length closes the last segment.
      FrameCounterInterrupts.Add((int)MaxTime);
      var FrameCounterVal = FrameCounter.Values.RegistredValues;
      var start = (int)FrameCounterVal[0].Value;
      var end = (int)FrameCounterVal[^1].Value;
      var gap = start - end;
      // Requires a first value above 1 that is 0 to 2 steps above the last value: first 502 and
      // last 500 give true, first 10 and last 501 give false.
      Gluing = start > 1 && gap >= 0 && gap < 3;
      // Sorting places the appended last-sample time and the recording length among the earlier
      // breaks.
      FrameCounterInterrupts.Sort();
      return FrameCounterInterrupts.ToArray();
    }

    /// <summary>Метод, с помощью которого определяется, записан параметр
    /// фазы полёта, либо нет</summary>
    /// <param name="FlightPhase">Параметр фазы полёта</param>
    private static void DarQarAdditionalInterrupt(Parameter FlightPhase, float[] LeftEngStop, float[] LeftEngStopTime, out float[] EngineInterruptTimes, out float[] FlightPhaseInterruptTimes, out bool Dar)
    {
      if(LeftEngStop is null) throw new ArgumentNullException(nameof(LeftEngStop));
      if(LeftEngStopTime is null) throw new ArgumentNullException(nameof(LeftEngStopTime));
      var FlightPhaseInterrupt = new List<float>();
      var EngineInterrupt = new List<float>();
      Dar = false;
      // If the flight-phase parameter has any samples, it decides the mode even when none of its
      // steps qualify, and engine events are not collected. Without phase data, an event is a 1
      // followed by a 0 in the left engine parameter, timed at the 1.
      if(FlightPhase.Values.ValuesCount > 0)
      {
        Dar = true;
        var FlightPhaseSequence = FlightPhase.GetValues().ToArray();
        var FlightPhaseTime = FlightPhase.GetValuesT().ToArray();
        // A drop of exactly 9 between neighbouring phase samples, such as 10 then 1, is an event
        // at the earlier sample's time.
        for(var i = 0; i < FlightPhaseSequence.Length - 1; i++)
          if(FlightPhaseSequence[i] - FlightPhaseSequence[i + 1] == 9)
            FlightPhaseInterrupt.Add(FlightPhaseTime[i]);
      }
      else
        for(var i = 0; i < LeftEngStop.Length - 1; i++)
          if(LeftEngStop[i] == 1 && LeftEngStop[i + 1] == 0)
            EngineInterrupt.Add(LeftEngStopTime[i]);
      // The array for the unused mode is empty, never null.
      EngineInterruptTimes = EngineInterrupt.ToArray();
      FlightPhaseInterruptTimes = FlightPhaseInterrupt.ToArray();
    }

    /// <summary>Заполняется и создаётся массив структур полётов</summary>
    /// <param name="StartTime">Время начала полётов</param>
    /// <param name="FinishTime">Время конца полётов</param>
    /// <param name="Parameters">Контейнер параметров</param>
    private static FlightSelection[] ParametersForFlights(ParametersContainer DPC, IList<float> StartTime, IList<float> FinishTime, AlgorithmsParametersCatalog Parameters)
    {
      if(StartTime is null) throw new ArgumentNullException(nameof(StartTime));
      if(FinishTime is null) throw new ArgumentNullException(nameof(FinishTime));
      if(Parameters is null) throw new ArgumentNullException(nameof(Parameters));
      var FlightList = new List<FlightSelection>();
      var intMaxTime = (int)DPC.MaxSeconds;
      var FrameCounter = Parameters.Frame_Counter;
      for(var i = 0; i < StartTime.Count; i++)
      {
        // These clamps change the caller's lists before intStartTime and intFinishTime are read,
        // so a flight that ends at the recording length reads its last second.
        if(StartTime[i] > intMaxTime) StartTime[i] = intMaxTime;
        if(FinishTime[i] == intMaxTime && FinishTime[i] > 0) FinishTime[i] = FinishTime[i] - 1;
        var intStartTime = (int)StartTime[i];
        var intFinishTime = (int)FinishTime[i];
        var flagBreak = false;
        // A pair is skipped when TimeInterval.Check of any flight already accepted returns true
        // for its start or finish, so flights accepted earlier take priority.
        for(var j = FlightList.Count - 1; j >= 0 && !flagBreak; j--)
        {
          var intrs = FlightList[j].TimeInterval;
          flagBreak = intrs.Check(intStartTime) || intrs.Check(intFinishTime);
        }
        if(flagBreak) continue;
        // Coordinate positions are capped one below the integer length, so 7200 reads position
        // 7199.
        var positionStart = Math.Min(intStartTime, intMaxTime - 1);
        var positionFinish = Math.Min(intFinishTime, intMaxTime - 1);
        var takeOffLat = Parameters.Latitude[positionStart];
        var takeOffLon = Parameters.Longitude[positionStart];
        var landingLat = Parameters.Latitude[positionFinish];
        var landingLon = Parameters.Longitude[positionFinish];
        // Nearest airport by coordinates, from the statically imported AlgorithmsAirport.
        var airp_takeoff = GetClosestAirport(takeOffLat, takeOffLon);
        var airp_landing = GetClosestAirport(landingLat, landingLon);
        // Flight and tail numbers are read at the middle of the flight, so 120–3600 gives 1860. A
        // flight whose finish is not after its start, such as a glued one, uses its finish
        // instead.
        var middleTime = intFinishTime;
        if(intFinishTime - intStartTime > 0) middleTime = intStartTime + (intFinishTime - intStartTime) / 2;

        var flight = new FlightSelection
        {
          TimeStart = intStartTime,
          TimeFinish = intFinishTime,
          FrameCounterStart = (int)FrameCounter[intStartTime],
          FrameCounterEnd = (int)FrameCounter[intFinishTime]
        };
        // Flights with a FrameCounterDelta under 300 are dropped before any airport or date fields
        // are filled.
        if(flight.FrameCounterDelta < 300) continue;
        flight.AirportTakeoff = airp_takeoff.CodeIata;
        flight.TransitionAltitude = airp_takeoff.TransitionAltitude;
        flight.AirportTakeoffElevation = airp_takeoff.RunwayElevation;
        flight.AirportTakeoffLong = GetAirportDescriptionByID(airp_takeoff.CodeIata, airp_takeoff.CodeIcao,
          AirportDesctiptionFormat.Aerodrome, CurrentLanguage.English);
        flight.AirportLanding = airp_landing.CodeIata;
        flight.AirportLandingLong = GetAirportDescriptionByID(airp_landing.CodeIata, airp_landing.CodeIcao,
          AirportDesctiptionFormat.Aerodrome, CurrentLanguage.English);
        flight.AirportLandingElevation = airp_landing.RunwayElevation;
        flight.TransitionLevel = airp_landing.TransitionLevel;
        flight.FlightNumber = Parameters.GetFlightNumber(middleTime);
        flight.TailNumber = Parameters.GetTailNumber(middleTime);

        var startDay = (int)Parameters.Date_Day[intStartTime];
        var startMonth = (int)Parameters.Date_Month[intStartTime];
        var startYear = (int)Parameters.Date_Year[intStartTime];
        var startHour = (int)Parameters.UTC_Hours[intStartTime];
        var startMinute = (int)Parameters.UTC_Minutes[intStartTime];
        var startSecond = (int)Parameters.UTC_Seconds[intStartTime];
        // Date is set here, outside the try, so it is present even when the DateTime values below
        // cannot be built.
        flight.Date = $"{startDay:D2}.{startMonth:D2}.{startYear:D2}".Replace(' ', '0');

        var finishDay = (int)Parameters.Date_Day[intFinishTime];
        var finishMonth = (int)Parameters.Date_Month[intFinishTime];
        var finishYear = (int)Parameters.Date_Year[intFinishTime];
        var finishHour = (int)Parameters.UTC_Hours[intFinishTime];
        var finishMinute = (int)Parameters.UTC_Minutes[intFinishTime];
        var finishSecond = (int)Parameters.UTC_Seconds[intFinishTime];
        try
        {
          flight.Date = $"{startDay:D2}.{startMonth:D2}.{startYear:D2}".Replace(' ', '0');
          flight.TimeStartUtc = $"{startHour:D2}:{startMinute:D2}:{startSecond:D2}".Replace(' ', '0');
          flight.TimeFinishUtc = $"{finishHour:D2}:{finishMinute:D2}:{finishSecond:D2}".Replace(' ', '0');
          // A stored year is added to 2000. An invalid field makes DateTime throw
          // ArgumentOutOfRangeException, which is only traced, and the flight still goes on to the
          // duration check.
          flight.DateTimeStartUtc = new DateTime(2000 + startYear, startMonth, startDay, startHour, startMinute, startSecond);
          flight.DateTimeFinishUtc = new DateTime(2000 + finishYear, finishMonth, finishDay, finishHour, finishMinute, finishSecond);
        }
        catch(ArgumentOutOfRangeException e)
        {
          Trace.TraceError(e.Message);
        }
        // Flights whose FlightTimeLength is under 5 minutes are not added.
        if (flight.FlightTimeLength.TotalMinutes < 5) continue;
        FlightList.Add(flight);
      }
      return FlightList.ToArray();
    }

    /// <summary>Асинхронный метод, в котором заполняется и создаётся массив структур полётов</summary>
    /// <param name="DPC">ВБПФД</param>
    /// <param name="StartTime">Время начала полётов</param>
    /// <param name="FinishTime">Время конца полётов</param>
    /// <param name="Parameters">Контейнер параметров</param>
    /// <param name="Cancel">Токен отмены</param>
    private static async Task<FlightSelection[]>
      ParametersForFlightsAsync(ParametersContainer DPC, IList<float> StartTime, IList<float> FinishTime, AlgorithmsParametersCatalog Parameters, CancellationToken Cancel)
    {
      if(StartTime is null) throw new ArgumentNullException(nameof(StartTime));
      if(FinishTime is null) throw new ArgumentNullException(nameof(FinishTime));
      if(Parameters is null) throw new ArgumentNullException(nameof(Parameters));
      var FlightList = new List<FlightSelection>();
      var max_time = (int)DPC.MaxSeconds;
      var FrameCounter = Parameters.Frame_Counter;
      for(var i = 0; i < StartTime.Count; i++)
      {
        if(StartTime[i] > max_time)
          StartTime[i] = max_time;
        if(FinishTime[i] == max_time && FinishTime[i] > 0)
          FinishTime[i] = FinishTime[i] - 1;
        var flight_time_start = (int)StartTime[i];
        var flight_time_finish = (int)FinishTime[i];
        // Unlike the synchronous version, pairs less than 1000 apart in integer time are dropped
        // before the overlap check, and there is no FrameCounterDelta test. A glued pair, whose
        // finish comes before its start, is always dropped here.
        if(flight_time_finish - flight_time_start < 1000) continue;
        var breaking = false;
        for(var j = FlightList.Count - 1; j >= 0 && !breaking; j--)
        {
          var intrs = FlightList[j].TimeInterval;
          breaking = intrs.Check(flight_time_start) || intrs.Check(flight_time_finish);
        }
        if (breaking) continue;
        var position_start = Math.Min(flight_time_start, max_time - 1);
        var position_finish = Math.Min(flight_time_finish, max_time - 1);

        var flight = new FlightSelection
        {
          FrameCounterStart = (int)FrameCounter[flight_time_start],
          FrameCounterEnd = (int)FrameCounter[flight_time_finish],
        };

        var takeOffLat = Parameters.Latitude[position_start];
        var takeOffLong = Parameters.Longitude[position_start];
        var landingLat = Parameters.Latitude[position_finish];
        var landingLong = Parameters.Longitude[position_finish];
        // The two airport lookups are awaited one after the other for each flight.
        var airp_takeoff = await GetClosestAirportAsync(takeOffLat, takeOffLong);
        var airp_landing = await GetClosestAirportAsync(landingLat, landingLong);
        flight.TimeStart = flight_time_start;
        flight.TimeFinish = flight_time_finish;
        flight.AirportTakeoff = airp_takeoff.CodeIata;
        flight.TransitionAltitude = airp_takeoff.TransitionAltitude;
        flight.AirportTakeoffElevation = airp_takeoff.RunwayElevation;
        flight.AirportTakeoffLong = await GetAirportDescriptionByIDAsync(airp_takeoff.CodeIata, airp_takeoff.CodeIcao,
          AirportDesctiptionFormat.Aerodrome, CurrentLanguage.English).ConfigureAwait(false);
        flight.AirportLanding = airp_landing.CodeIata;
        flight.AirportLandingLong = await GetAirportDescriptionByIDAsync(airp_landing.CodeIata, airp_landing.CodeIcao,
          AirportDesctiptionFormat.Aerodrome, CurrentLanguage.English).ConfigureAwait(false);
        flight.AirportLandingElevation = airp_landing.RunwayElevation;
        flight.TransitionLevel = airp_landing.TransitionLevel;

        // Uses the same middle-time rule as ParametersForFlights, falling back to the finish when
        // the flight has no positive length.
        var middle_time = flight_time_finish;
        if(flight_time_finish - flight_time_start > 0) middle_time = flight_time_start + (flight_time_finish - flight_time_start) / 2;
        flight.FlightNumber = Parameters.GetFlightNumber(middle_time);
        flight.TailNumber = Parameters.GetTailNumber(middle_time);

        var startDay = (int)Parameters.Date_Day[flight_time_start];
        var startMonth = (int)Parameters.Date_Month[flight_time_start];
        var startYear = (int)Parameters.Date_Year[flight_time_start];
        var startHour = (int)Parameters.UTC_Hours[flight_time_start];
        var startMinute = (int)Parameters.UTC_Minutes[flight_time_start];
        var startSecond = (int)Parameters.UTC_Seconds[flight_time_start];
        flight.Date = $"{startDay:D2}.{startMonth:D2}.{startYear:D2}".Replace(' ', '0');

        var finishDay = (int)Parameters.Date_Day[flight_time_finish];
        var finishMonth = (int)Parameters.Date_Month[flight_time_finish];
        var finishYear = (int)Parameters.Date_Year[flight_time_finish];
        var finishHour = (int)Parameters.UTC_Hours[flight_time_finish];
        var finishMinute = (int)Parameters.UTC_Minutes[flight_time_finish];
        var finishSecond = (int)Parameters.UTC_Seconds[flight_time_finish];

        // As in ParametersForFlights, invalid date fields are traced, and the flight still reaches
        // the 5-minute check.
        try
        {
          flight.Date = $"{startDay:D2}.{startMonth:D2}.{startYear:D2}".Replace(' ', '0');
          flight.TimeStartUtc = $"{startHour:D2}:{startMinute:D2}:{startSecond:D2}".Replace(' ', '0');
          flight.TimeFinishUtc = $"{finishHour:D2}:{finishMinute:D2}:{finishSecond:D2}".Replace(' ', '0');
          flight.DateTimeStartUtc = new DateTime(2000 + startYear, startMonth, startDay, startHour, startMinute, startSecond);
          flight.DateTimeFinishUtc = new DateTime(2000 + finishYear, finishMonth, finishDay, finishHour, finishMinute, finishSecond);
        }
        catch(ArgumentOutOfRangeException e)
        {
          Trace.TraceError(e.Message);
        }
        if(flight.FlightTimeLength.TotalMinutes < 5) continue;
        FlightList.Add(flight);
      }
      return FlightList.ToArray();
    }
  }

}
