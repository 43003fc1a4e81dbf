using System;
using System.Threading;
using System.Threading.Tasks;
using FendeVel.ContainerCore;

namespace FendeVel.ExpressCore
{
    /// <summary>Готовности и этапы полёта: моменты запуска, разбега, отрыва, конца взлёта, захода, касания и конца пробега</summary>
    /// <remarks>
    /// Моменты - секунды от начала записи; значение ≤ 0 - момент не найден. Поля открыты: алгоритмы передают их по ссылке.
    /// Признаки: клапаны ДВ (SOV Closed = 0 - двигатель работает), обжатие основных стоек (WOW = 1 - на земле),
    /// путевая скорость (узлы), радиовысота и барометрическая высота (футы).
    /// </remarks>
    public class AlgorithmsReadinesses
    {
        /// <summary>Шаг поиска, с (8 Гц)</summary>
        private const double __dt = 0.125;
        /// <summary>Путевая скорость, выше которой движение по ВПП - разбег или пробег, а не руление (уз)</summary>
        private const double __TaxiSpeed = 30;
        /// <summary>Минимальная путевая скорость отрыва (уз)</summary>
        private const double __LiftOffSpeed = 50;
        /// <summary>Высота (фут над ВПП) конца этапа взлёта и начала захода на посадку</summary>
        private const double __PhaseHeight = 1500;
        /// <summary>Радиовысота (фут), выше которой ВС в воздухе, если нет сигналов обжатия стоек</summary>
        private const double __AirborneRadioHeight = 10;
        /// <summary>Время (с), в течение которого ВС должно оставаться в воздухе после отрыва</summary>
        private const double __AirborneConfirmation = 30;

        private readonly ParametersContainer _DPC;
        private readonly AlgorithmsParametersCatalog _Parameters;

        /// <summary>Запуск двигателей (первый открытый клапан)</summary>
        public double LaunchingTime;
        /// <summary>Начало разбега</summary>
        public double RunTime;
        /// <summary>Отрыв</summary>
        public double TakeoffTime;
        /// <summary>Конец этапа взлёта (1500 фут над ВПП)</summary>
        public double EndTakeoffTime;
        /// <summary>Начало захода на посадку (последний момент 1500 фут над ВПП перед касанием)</summary>
        public double ApproachTime;
        /// <summary>Касание (первый момент обжатия основной стойки после последнего полёта)</summary>
        public double LandingTime;
        /// <summary>Конец пробега (путевая скорость ниже скорости руления)</summary>
        public double StopTime;

        public AlgorithmsReadinesses(ParametersContainer DPC, AlgorithmsParametersCatalog Parameters)
        {
            _DPC = DPC ?? throw new ArgumentNullException(nameof(DPC));
            _Parameters = Parameters ?? throw new ArgumentNullException(nameof(Parameters));
        }

        private Parameter[] RequiredParameters => new[]
        {
            _Parameters.Left_Engine_SOV_Closed, _Parameters.Right_Engine_SOV_Closed,
            _Parameters.Left_Gear_WOW, _Parameters.Right_Gear_WOW, _Parameters.GroundSpeed,
            _Parameters.Radio_Altitude_1, _Parameters.Hbaro_L
        };

        /// <summary>Рассчитать готовности и этапы полёта</summary>
        public void CalculateReadinessesAndPhases()
        {
            _DPC.ReadParams(RequiredParameters);
            Calculate();
        }

        /// <summary>Рассчитать готовности и этапы полёта асинхронно</summary>
        public async Task CalculateReadinessesAndPhasesAsync(IProgress<(int, string)> Progress = null, CancellationToken Cancel = default)
        {
            await _DPC.ReadParamsAsync(Progress, Cancel, RequiredParameters).ConfigureAwait(false);
            await Task.Run(Calculate, Cancel).ConfigureAwait(false);
        }

        private static bool HasData(Parameter p) => p != null && p.IsValid && p.Values != null && p.Values.ValuesCount > 0;

        private void Calculate()
        {
            LaunchingTime = RunTime = TakeoffTime = EndTakeoffTime = ApproachTime = LandingTime = StopTime = 0;

            var max = _DPC.MaxSeconds;
            var left_sov = _Parameters.Left_Engine_SOV_Closed;
            var right_sov = _Parameters.Right_Engine_SOV_Closed;
            var left_wow = _Parameters.Left_Gear_WOW;
            var right_wow = _Parameters.Right_Gear_WOW;
            var gs = _Parameters.GroundSpeed;
            var hr = _Parameters.Radio_Altitude_1;
            var hbar = _Parameters.Hbaro_L;

            var has_sov = HasData(left_sov) || HasData(right_sov);
            var has_wow = HasData(left_wow) && HasData(right_wow);
            var has_gs = HasData(gs);
            var has_hr = HasData(hr);
            var has_hbar = HasData(hbar);
            if (!has_wow && !has_hr) return;

            bool Airborne(double t) => has_wow ? left_wow[t] < .5 && right_wow[t] < .5 : hr[t] > __AirborneRadioHeight;
            bool EngineRunning(double t) => HasData(left_sov) && left_sov[t] < .5 || HasData(right_sov) && right_sov[t] < .5;

            // Запуск двигателей
            if (has_sov)
                for (var t = 0.0; t < max; t++)
                    if (EngineRunning(t)) { LaunchingTime = t; break; }

            // Отрыв: ВС в воздухе на скорости не ниже скорости отрыва и остаётся в воздухе не менее 30 с
            var takeoff = double.NaN;
            for (var t = LaunchingTime; t < max; t += __dt)
            {
                if (!Airborne(t) || has_gs && gs[t] < __LiftOffSpeed) continue;
                var confirmed = true;
                for (var dt = 5.0; dt <= __AirborneConfirmation && confirmed; dt += 5)
                    confirmed = t + dt >= max || Airborne(t + dt);
                if (!confirmed) continue;
                takeoff = t;
                break;
            }
            if (double.IsNaN(takeoff)) return;
            TakeoffTime = takeoff;

            // Касание: первый момент на земле после последнего момента в воздухе
            for (var t = Math.Floor(max / __dt) * __dt - __dt; t > TakeoffTime; t -= __dt)
                if (Airborne(t))
                {
                    if (t + __dt < max) LandingTime = t + __dt;
                    break;
                }

            // Начало разбега: назад от отрыва до скорости руления, затем до начала разгона
            if (has_gs)
            {
                var t = TakeoffTime;
                while (t > LaunchingTime && gs[t] > __TaxiSpeed) t -= __dt;
                while (t - __dt > LaunchingTime && gs[t - __dt] < gs[t]) t -= __dt;
                RunTime = t;
            }

            // Высота над ВПП: радиовысота, а без неё - превышение барометрической высоты над высотой в момент отрыва
            var h0 = has_hbar ? hbar[TakeoffTime] : 0;
            double Height(double t) => has_hr ? hr[t] : has_hbar ? hbar[t] - h0 : double.NaN;

            var end = LandingTime > 0 ? LandingTime : max;
            for (var t = TakeoffTime; t < end; t += __dt)
                if (Height(t) >= __PhaseHeight) { EndTakeoffTime = t; break; }

            if (LandingTime <= 0) return;

            if (has_hbar && !has_hr) h0 = hbar[LandingTime];
            for (var t = LandingTime; t > TakeoffTime; t -= __dt)
                if (Height(t) >= __PhaseHeight) { ApproachTime = t; break; }

            // Конец пробега
            if (has_gs)
                for (var t = LandingTime; t < max; t += __dt)
                    if (gs[t] < __TaxiSpeed) { StopTime = t; break; }
        }
    }
}
