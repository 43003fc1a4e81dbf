using System.Collections.Generic;
using FendeVel.ContainerCore.Parameters;

namespace FendeVel.ContainerCore
{
    /// <summary>Вид сигнала параметра</summary>
    public enum ParameterType
    {
        Analog,
        Discrete,
        /// <summary>Символ ASCII (номер рейса, бортовой номер)</summary>
        Character,
        /// <summary>Значение, вычисляемое алгоритмом программы</summary>
        Algorithm
    }

    /// <summary>Параметр полётных данных: описание и временной ряд значений</summary>
    public class Parameter
    {
        private double _Frequency = 1;

        public int ID { get; internal set; }
        public string Name { get; internal set; } = string.Empty;
        public string NameRus { get; internal set; } = string.Empty;
        public string NameEng { get; internal set; } = string.Empty;
        public string CommentRus { get; internal set; } = string.Empty;
        public string CommentEng { get; internal set; } = string.Empty;
        public string Comment => string.IsNullOrEmpty(CommentRus) ? CommentEng : CommentRus;
        public string PhUnit { get; internal set; } = string.Empty;
        public double MinimumValidRange { get; internal set; } = double.NegativeInfinity;
        public double MaximumValidRange { get; internal set; } = double.PositiveInfinity;
        public bool IsDiscrete { get; internal set; }
        public bool NeedInterpolate { get; internal set; }
        public ParameterType Type { get; internal set; }
        public PlotDefault PlotDefault { get; internal set; } = new PlotDefault();

        /// <summary>Метка параметра (поиск через <see cref="ParametersContainer.GetParameterByMark"/>)</summary>
        internal string Mark { get; set; }

        /// <summary>Значения уже считаны (записаны)</summary>
        internal bool IsLoaded { get; set; }

        public RegistrationSequence Values { get; } = new RegistrationSequence();

        /// <summary>Есть ли у параметра значения</summary>
        public bool IsValid => Values.ValuesCount > 0;

        /// <summary>Частота отсчётов, Гц</summary>
        public double Frequency
        {
            get => _Frequency;
            set { if (!ReferenceEquals(this, ParametersContainer.EmptyParameter)) _Frequency = value; }
        }

        /// <summary>Шаг по времени между отсчётами (никогда не 0)</summary>
        public double TimeStep => _Frequency > 0 ? 1 / _Frequency : 1;

        /// <summary>Время последнего отсчёта</summary>
        public double TotalRegistrationTime => Values.ValuesCount > 0 ? Values.RegistredValues[Values.ValuesCount - 1].Time : 0;

        /// <summary>Значение в момент времени (интерполированное, если <see cref="NeedInterpolate"/>, иначе последнее записанное)</summary>
        public double this[double time] => Values.GetValue(time, NeedInterpolate);

        /// <summary>Есть ли отсчёт в интервале [t, t + dt)</summary>
        public bool IsRegistredTime(ref double t, double dt) => Values.HasValueIn(t, dt);

        /// <summary>Начать запись значений; запись фиксируется при Dispose загрузчика</summary>
        public RegistrationSequence.DataLoader LoadData(double maxSeconds) =>
            new RegistrationSequence.DataLoader(maxSeconds, values =>
            {
                if (ReferenceEquals(this, ParametersContainer.EmptyParameter)) return;
                Values.Set(values);
                IsLoaded = true;
            });

        /// <summary>Освободить значения</summary>
        public void Clear()
        {
            if (ReferenceEquals(this, ParametersContainer.EmptyParameter)) return;
            Values.Clear();
            IsLoaded = false;
        }

        /// <summary>Частота по периоду (Гц по секундам)</summary>
        public static double GetFrequencyByPeriod(double Period) => Period > 0 ? 1 / Period : 0;

        internal void SetValues(List<Registration> values)
        {
            Values.Set(values);
            IsLoaded = true;
        }

        public override string ToString() => Name;

        /// <summary>Идентификатор - ключ параметра и между контейнерами одной базы (шаблоны экспорта, графики)</summary>
        public override bool Equals(object obj) => obj is Parameter parameter && parameter.ID == ID;

        public override int GetHashCode() => ID;
    }

    /// <summary>Параметр, записанный в потоке ARINC 717</summary>
    public class Arinc717Parameter : Parameter
    {
        /// <summary>Номера слов в субкадре (1..W) для каждого отсчёта; несколько слов в группе - старшее первым</summary>
        internal int[][] Words { get; set; }
        /// <summary>Субкадры (1..4), в которых записан параметр</summary>
        internal int[] Subframes { get; set; } = { 1, 2, 3, 4 };
        /// <summary>Первый бит (1 - младший) в слове или группе слов</summary>
        internal int BitFrom { get; set; } = 1;
        /// <summary>Последний бит</summary>
        internal int BitTo { get; set; }
        internal bool Signed { get; set; }
        internal double Scale { get; set; } = 1;
        internal double Offset { get; set; }

        /// <summary>Значение по коду</summary>
        internal double Decode(long raw)
        {
            var bits = BitTo - BitFrom + 1;
            var code = (raw >> (BitFrom - 1)) & ((1L << bits) - 1);
            if (Signed && (code & (1L << (bits - 1))) != 0) code -= 1L << bits;
            return code * Scale + Offset;
        }

        /// <summary>Код по значению (для записи)</summary>
        internal long Encode(double value)
        {
            var bits = BitTo - BitFrom + 1;
            var code = (long)System.Math.Round((value - Offset) / Scale);
            return (code & ((1L << bits) - 1)) << (BitFrom - 1);
        }
    }

    /// <summary>Производный параметр: вычисляется программой или подключаемой библиотекой</summary>
    public class DerivedParameter : Parameter
    {
        /// <summary>Файл сборки с вычислителем (относительно каталога программы)</summary>
        internal string CalculatorAssembly { get; set; }
        /// <summary>Полное имя класса вычислителя (<see cref="IDllBasedParameterCalculator"/>)</summary>
        internal string CalculatorClass { get; set; }
    }

    /// <summary>Параметр, значение которого сообщает программа через <see cref="ParametersContainer.AlgorithmValueInitialize"/></summary>
    public class AlgorithmParameter : Parameter
    {
        internal string AlgorithmName { get; set; }
    }
}
