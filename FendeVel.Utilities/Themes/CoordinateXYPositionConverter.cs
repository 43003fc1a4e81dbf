using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FendeVel.Utilities.Themes
{
    /// <summary>
    /// Положение значения на оси в пикселях для шаблона CoordinateXYControl:
    /// значения (value, minimum, maximum, length); параметр "Invert" откладывает от конца оси (ось Y).
    /// </summary>
    public class CoordinateXYPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type t, object p, CultureInfo c)
        {
            if (values.Length < 4 || !(values[0] is double value) || !(values[1] is double min) || !(values[2] is double max) || !(values[3] is double length))
                return 0d;
            if (max == min) return length / 2;
            var position = (value - min) / (max - min) * length;
            return p is string s && s == "Invert" ? length - position : position;
        }

        public object[] ConvertBack(object v, Type[] t, object p, CultureInfo c) => throw new NotSupportedException();
    }
}
