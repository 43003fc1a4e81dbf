/*
 * Default plot settings of one parameter; the container fills them from a Parameter's Plot
 * element, where FixedMin/FixedMax clear AutoMin/AutoMax and a hex color is split into Red, Green
 * and Blue.
 */
namespace FendeVel.ContainerCore.Parameters
{
    /// <summary>Настройки графика параметра по умолчанию</summary>
    public class PlotDefault
    {
        public bool AutoMin { get; set; } = true;
        public bool AutoMax { get; set; } = true;
        public double Min { get; set; }
        public double Max { get; set; } = 1;
        public double PolylineWidth { get; set; } = 1;
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        /// <summary>Текстовые значения кодов ("0=OFF;1=ON")</summary>
        public string TextCodedValues { get; set; } = string.Empty;
    }
}
