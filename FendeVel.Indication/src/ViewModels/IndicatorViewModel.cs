/*
 * Drives the flight indicator: a playback time feeds the parameter list and, once the trajectory
 * is loaded, the aircraft position and course. The trajectory is built lazily in a background task
 * from five named parameter series the first time Traectory is read. That read raises a change
 * notification when loading finishes. A zoom percentage scales the aircraft and wind-arrow sizes,
 * and a play command raises the Play event for whoever subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JetBrains.Annotations;
using MapControl;
using MathCore.WPF.ViewModels.Animations;
using FendeVel.ContainerCore;
using FendeVel.Indication.Models;
using FendeVel.Utilities;
using FendeVel.Utilities.Commands;
using Registration = FendeVel.ContainerCore.Registration;

// ReSharper disable RedundantCast

namespace FendeVel.Indication.ViewModels
{
    public class IndicatorViewModel : ViewModel
    {
        /// <summary>Значение по умолчанию</summary>
        private const double __DefaultAircraftSize = 100;

        /// <summary>Значение по умолчанию</summary>
        private const double __DefaultWindArrowSize = 50;

        /// <summary>Значение по умолчанию</summary>
        private const double __DefaultPercent = 60;

        private double _Percent = __DefaultPercent;

        /// <summary>
        /// The parameter selector goes to ParametersSource, and the values getter is required and
        /// throws on null. The trajectory task is only created later, on the Lazy's first use.
        /// </summary>
        public IndicatorViewModel([NotNull] Func<string, Func<double, double>> ParametersSelector, [NotNull] Func<string, IEnumerable<Registration>> ParameterValuesGetter) 
            : base(true)
        {
            _Parameter = new ParametersSource(ParametersSelector);
            _Traectory = new Lazy<Task<TraectoryData>>(TraectoryInitialize);
            _ParameterValuesGetter = ParameterValuesGetter ?? throw new ArgumentNullException(nameof(ParameterValuesGetter));
        }

        private async Task<TraectoryData> TraectoryInitialize()
        {
            // Yielding first lets the caller get the task back before any series is read.
            await Task.Yield();

            var lat = _ParameterValuesGetter("LatitudeFiltred").ToArray(v => new ValueInfo(v.Time, v.Value));
            var lon = _ParameterValuesGetter("LongitudeFiltred").ToArray(v => new ValueInfo(v.Time, v.Value));
            var alt = _ParameterValuesGetter("Hбар1").ToArray(v => new ValueInfo(v.Time, v.Value));
            var radar = _ParameterValuesGetter("Hr1").ToArray(v => new ValueInfo(v.Time, v.Value));
            var course  = _ParameterValuesGetter("ψ").ToArray(v => new ValueInfo(v.Time, v.Value));
            // After ConfigureAwait(false), the rest of the method, including the MaxTime update,
            // may run off the calling thread.
            var traectory = await new TraectoryData().InitializeAsync(lat, lon, alt, radar, course, 1).ConfigureAwait(false);

            MaxTime = traectory.TimeStop;

            return traectory;
        }

        /// <summary>Событие команды воспроизведения</summary>
        private event EventHandler _Play;

        /// <summary>Событие команды воспроизведения</summary>
        public event EventHandler Play
        {
            // Subscribing marks the player active; removing a handler leaves IsPlayerActive
            // unchanged.
            add
            {
                _Play += value;
                IsPlayerActive = true;
            }
            remove => _Play -= value;
        }

        public virtual Double Time
        {
            get => _Time;
            set => SetTime(value);
        }

        public Boolean SetTime(Double time)
        {
            // Changes under 1e-5 are ignored and return false, so setting the same time again
            // raises no notifications.
            if(Math.Abs(_Time - time) < 1e-5) return false;
            _Time = time;
            OnPropertyChanged(nameof(Time));
            _Parameter.UpdateTime(time);
            // Position and course follow the time only after the trajectory task has finished;
            // before that, only the parameters update.
            if(_Traectory.IsValueCreated && _Traectory?.Value is { IsCompleted: true } load && load.Result is { } traectory)
            {
                traectory[time].Deconstruct(out var location, out var course);
                Position = location;
                Course = course;
            }
            return true;
        }

        public IParameterSource Parameter => _Parameter;

        public TraectoryData Traectory
        {
            get
            {
                if (_Traectory.IsValueCreated)
                    return _Traectory.Value is { IsCompleted: true } load ? load.Result : null;
                // The first read starts loading on the thread pool and returns null. When the task
                // ends, a Traectory change is raised so bindings read again and get the finished
                // result.
                Task.Run(async () => await _Traectory.Value)
                    .ContinueWith(_ => OnPropertyChanged(nameof(Traectory)));
                return null;
            }
        }

        [CanBeNull]
        public virtual Double? Course { get => _Course; protected set => Set(ref _Course, value); }

        [CanBeNull]
        public virtual Location Position { get => _Position; protected set => Set(ref _Position, value); }

        [CanBeNull]
        public virtual Double? Height { get => _Height; protected set => Set(ref _Height, value); }

        public virtual double MaxTime { get => _MaxTime; protected set => Set(ref _MaxTime, value); }

        private Double _Time;
        private readonly Func<string, IEnumerable<Registration>> _ParameterValuesGetter;
        private readonly ParametersSource _Parameter;
        /// <summary>
        /// Holds the single load task shared by Traectory and SetTime, so loading runs at most
        /// once.
        /// </summary>
        private readonly Lazy<Task<TraectoryData>> _Traectory;
        private Double? _Course;
        private Location _Position;
        private Double? _Height;
        private double _MaxTime;
        private IEnumerable<EventPoint> _FlightEvents;

        [CanBeNull, ItemCanBeNull]
        public virtual IEnumerable<EventPoint> FlightEvents { get => _FlightEvents; set => Set(ref _FlightEvents, value); }


        private bool _IsPlaying;

        public bool IsPlaying
        {
            get => _IsPlaying;
            set => Set(ref _IsPlaying, value);
        }

        public double Percent
        {
            get => _Percent;
            set => Set(ref _Percent, value);
        }

        /// <summary>
        /// At the default 60 percent the aircraft is 60 units and sits at -30, centering it on its
        /// anchor.
        /// </summary>
        [DependencyOn(nameof(Percent))]
        public double AircraftSize => __DefaultAircraftSize * _Percent / 100d;

        [DependencyOn(nameof(AircraftSize))]
        public double AircraftCanvasPosition => -1*(AircraftSize / 2.0);

        /// <summary>
        /// At 60 percent the arrow is 30, so it is placed at top -96 and left -15.
        /// </summary>
        [DependencyOn(nameof(ArrowWindSize))]
        public double WindCanvasPositionTop => -1 * (ArrowWindSize * 3.2);

        [DependencyOn(nameof(ArrowWindSize))]
        public double WindCanvasPositionLeft => -1 * (ArrowWindSize / 2.0);

        [DependencyOn(nameof(Percent))]
        public double ArrowWindSize => __DefaultWindArrowSize * _Percent / 100d;

        private LambdaCommand _ZoomAircraftCommand;

        public ICommand ZoomAircraftCommand =>
            _ZoomAircraftCommand ?? (_ZoomAircraftCommand = new LambdaCommand(OnZoomCommandExecute));

        private void OnZoomCommandExecute(object obj)
        {
            // The parameter must be a MouseWheelEventArgs; anything else throws on the cast.
            var value = ((MouseWheelEventArgs)obj).Delta;

            // Each wheel step moves Percent by 10 whatever the delta's size, so from the default
            // 60 it stays on multiples of 10 between 10 and 190.
            switch (value)
            {
                case 0:
                    return;
                case < 0:
                    if (Percent <= 10)
                    {
                        Percent = 10;
                        return;
                    }

                    Percent -= 10;
                    return;
                case > 0:
                    if (Percent >= 190)
                    {
                        Percent = 190;
                        return;
                    }

                    Percent += 10;
                    return;
            }
        }

        private bool _IsPlayerActive;
        /// <summary>Активен ли плеер?</summary>
        public Boolean IsPlayerActive { get => _IsPlayerActive; set => Set(ref _IsPlayerActive, value); }

        private ICommand _PlayCommand;

        public ICommand PlayCommand => _PlayCommand ?? (_PlayCommand = new LambdaCommand(OnPlayCommandExecuted));

        /// <summary>
        /// Does nothing when no handler has subscribed to Play.
        /// </summary>
        private void OnPlayCommandExecuted(Object Obj) => _Play?.Invoke(this, EventArgs.Empty);
    }
}
