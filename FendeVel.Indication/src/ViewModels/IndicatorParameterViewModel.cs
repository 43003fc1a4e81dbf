/*
 * A named flight parameter whose displayed value is recomputed from a supplied function whenever
 * the playback time moves, shifted by a fixed per-parameter time offset.
 */
using System;
using JetBrains.Annotations;
using FendeVel.ContainerCore;

namespace FendeVel.Indication.ViewModels
{
    /// <summary>Параметр полёта</summary>
    public class IndicatorParameterViewModel : ViewModel, IParameter
    {
        /// <summary>Временное смещение</summary>
        private readonly double _TimeOffset;

        /// <summary>Функция вычисления значения параметра</summary>
        private readonly Func<double, double> _ValueSelector;

        /// <summary>Имя параметра</summary>
        [NotNull]
        public String Name { get; }

        /// <summary>Значение параметра</summary>
        private Double _Value;

        /// <summary>Значение параметра</summary>
        public double Value
        {
            get => _Value;
            set => Set(ref _Value, value);
        }

        public IndicatorParameterViewModel([NotNull] String Name, Double TimeOffset, [NotNull] Func<Double, Double> ValueSelector)
            : base(true)
        {
            this.Name = Name;
            _TimeOffset = TimeOffset;
            _ValueSelector = ValueSelector;
        }

        /// <summary>
        /// The offset is added before evaluation: time 10 with offset -2 asks the selector for 8,
        /// and the result is stored through Value's setter.
        /// </summary>
        public void UpdateTime(Double Time) => Value = _ValueSelector(Time + _TimeOffset);
    }
}
