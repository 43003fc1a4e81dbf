using System;
using System.Windows.Media;
using System.Xml.Serialization;
using MathCore.Annotations;
using FendeVel.ContainerCore;

using static System.Windows.Media.Colors;

namespace FendeVel
{
    /// <summary>Информация о графике</summary>
    public class Plot : IDisposable
    {
        /// <summary>Генератор случайных чисел для избежания наслоения линий</summary>
        private static readonly Random __Random = new Random((int) DateTime.Now.Ticks);

        /// <summary>Признак высвобождения ресурсов</summary>
        private bool _Disposed;

        /// <summary>Параметр, записываемый в файл параметров</summary>
        [XmlIgnore] public Parameter Parameter { get; set; }

        /// <summary>Идентификатор записываемого параметра</summary>
        [XmlElement("ParamID")] public int ParameterID { get; set; }

        /// <summary>Цвет графика</summary>
        private Color _Color = Black;
        /// <summary>Цвет графика</summary>
        public Color Color
        {
            get => _Color;
            set
            {
                // Assigning the same colour raises no ColorChanged.
                if(_Color == value) return;
                _Color = value;
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Событие возникающее с изменением цвета</summary>
        public event EventHandler ColorChanged;

        /// <summary>Номер пары при отображении</summary>
        public int PairNumber { get; set; }

        /// <summary>Признак вывода нулевого значения</summary>
        public bool ShowZero { get; set; }

        /// <summary>Задание минимума при фиксированном отображении</summary>
        [XmlElement("plotMin")] public double PlotMin { get; set; }

        /// <summary>Задание максимума при фиксированном отображении</summary>
        [XmlElement("plotMax")] public double PlotMax { get; set; }

        /// <summary>Признак масштабирования по минимальному значению</summary>
        [XmlElement("autoMin")] public bool AutoMin { get; set; } = true;

        /// <summary>Признак масштабирования по максимальному значению</summary>
        [XmlElement("autoMax")] public bool AutoMax { get; set; } = true;

        /// <summary>Ширина линии</summary>
        public double Thickness { get; set; } = 1;

        /// <summary>Текст задающий преобразование дискретных параметров</summary>
        [XmlIgnore] public string TextCodedValues { get; set; }

        /// <summary>Заголовок</summary>
        public string Header { get; set; }

        /// <summary>Высота отображения</summary>
        public double Height { get; set; } = __Random.Next(10, 30);
        /// <summary>Временное значение высоты строки</summary>
        [XmlElement("temporaryheight")] public double TemporaryHeight { get; set; }

        /// <summary>Координата отображения</summary>
        public double Y { get; set; } = __Random.Next(5, 70);
        /// <summary>Временное значение координаты строки</summary>
        [XmlElement("temporaryY")] public double TemporaryY { get; set; }

        /// <summary>Смещение графика относительно вертикальной оси</summary>
        private double _HorisontalPosition = __Random.Next(0, 80);
        /// <summary>Смещение графика относительно вертикальной оси</summary>
        public double HorisontalPosition
        {
            get => _HorisontalPosition;
            // Values outside [0, 90) are ignored without error, and the old offset is kept.
            set { if(value >= 0 && value < 90) _HorisontalPosition = value; }
        }

        /// <summary>Текущее состояние надписей</summary>
        [XmlIgnore]
        public CaptionsState CurrentCaptionsState = CaptionsState.CaptionsOff;

        /// <summary>Конструктор по умолчанию для сериализатора (НЕ ИСПОЛЬЗОВАТЬ!!!)</summary>
        public Plot()
        {
            // Copies the random initial Height and Y so that grid snapping starts from them.
            TemporaryHeight = Height;
            TemporaryY = Y;
        }

        /// <summary>Информация о параметре с настройками по умолчанию</summary>
        /// <param name="Parameter">Параметр, для которого задаётся информация</param>
        public Plot([NotNull] Parameter Parameter) : this()
        {
            this.Parameter = Parameter;
            ParameterID = Parameter.ID;
            Header = Parameter.Name;
            if(Parameter.IsDiscrete)
            {
                // TemporaryHeight still holds the random value from the default constructor.
                Height = 10;
                HorisontalPosition = 0;
            }
            var plotDefault = Parameter.PlotDefault;
            AutoMin = plotDefault.AutoMin;
            AutoMax = plotDefault.AutoMax;
            PlotMax = plotDefault.Max;
            PlotMin = plotDefault.Min;
            Thickness = plotDefault.PolylineWidth;
            // No handler can be attached yet, so the event raised here reaches no one.
            Color = Color.FromRgb(plotDefault.Red, plotDefault.Green, plotDefault.Blue);
            TextCodedValues = plotDefault.TextCodedValues;
        }

        /// <summary>Информация о параметре с заданными настройками</summary>
        /// <param name="Parameter">Параметр, для которого задаётся информация</param>
        /// <param name="Height">Высота строки</param>
        /// <param name="Y">Смещение строки</param>
        /// <param name="Color">Цвет графика</param>
        public Plot([NotNull] Parameter Parameter, double Height, double Y, Color Color) : this(Parameter)
        {
            // Overrides the defaults taken from the parameter by the chained constructor.
            this.Color = Color;
            this.Height = Height;
            // Keeps the requested height even when a discrete parameter forces Height to 10.
            TemporaryHeight = Height;
            if(this.Parameter.IsDiscrete) this.Height = 10;
            this.Y = Y;
            TemporaryY = Y;
        }

        /// <summary>Выполнить автоматическую прогонку</summary>
        public void PerformAutoGrid(double GridStep)
        {
            // Y is snapped by its distance from 100, rounded up to whole grid steps, so it only
            // moves down. For example, TemporaryY 37 with GridStep 10 gives ceil(6.3) = 7 and Y =
            // 30. GridStep must be above zero. Parameter must be set, which a deserialised or
            // disposed plot lacks.
            Y = 100 - Math.Ceiling((100 - TemporaryY) / GridStep) * GridStep;
            // Non-discrete heights are at least 5 and rounded up to whole steps. For example, 12
            // with step 5 gives 15, and 3 with step 2 gives 6.
            if(Parameter.IsDiscrete)
                Height = TemporaryHeight = GridStep;
            else
                Height = Math.Ceiling(Math.Max(TemporaryHeight, 5) / GridStep) * GridStep;
        }

        #region Overrides of Object

        public override string ToString() => $@"{Parameter}[PlotDrawing]";

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the first explicit Dispose clears the parameter. Later calls do nothing.
            if(!disposing || _Disposed) return;
            _Disposed = true;
            Parameter?.Clear();
            Parameter = null;
        }

        #endregion
    }
}
