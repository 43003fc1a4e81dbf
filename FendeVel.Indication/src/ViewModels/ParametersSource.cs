using System;
using System.Collections.Generic;
using System.Linq;

namespace FendeVel.Indication.ViewModels
{
    /// <summary>
    /// Источник параметров индикаторов: по имени и временному смещению создаёт (один раз) и хранит
    /// параметр, значение которого вычисляется функцией времени; UpdateTime переводит все параметры
    /// на новое время.
    /// </summary>
    public class ParametersSource : IParameterSource
    {
        /// <summary>Имя параметра → функция его значения от времени (null - параметра нет)</summary>
        private readonly Func<string, Func<double, double>> _ParametersSelector;

        private readonly Dictionary<(string Name, double TimeOffset), IndicatorParameterViewModel> _Parameters = new();

        /// <summary>Текущее время</summary>
        private double _Time;

        public ParametersSource(Func<string, Func<double, double>> ParametersSelector) =>
            _ParametersSelector = ParametersSelector ?? throw new ArgumentNullException(nameof(ParametersSelector));

        public IParameter this[string Name] => this[Name, 0];

        /// <summary>Параметр со смещением по времени; null, если источник параметра с таким именем не знает</summary>
        public IParameter this[string Name, double TimeOffset]
        {
            get
            {
                lock (_Parameters)
                {
                    if (_Parameters.TryGetValue((Name, TimeOffset), out var parameter)) return parameter;
                    if (_ParametersSelector(Name) is not { } selector) return null;
                    parameter = new IndicatorParameterViewModel(Name, TimeOffset, selector);
                    parameter.UpdateTime(_Time);
                    _Parameters.Add((Name, TimeOffset), parameter);
                    return parameter;
                }
            }
        }

        /// <summary>Установить время для всех созданных параметров</summary>
        public void UpdateTime(double Time)
        {
            IndicatorParameterViewModel[] parameters;
            lock (_Parameters)
            {
                _Time = Time;
                parameters = _Parameters.Values.ToArray();
            }
            foreach (var parameter in parameters)
                parameter.UpdateTime(Time);
        }
    }
}
