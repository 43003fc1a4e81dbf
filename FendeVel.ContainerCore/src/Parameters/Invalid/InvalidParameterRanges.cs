namespace FendeVel.ContainerCore.Parameters.Invalid
{
    /// <summary>Вид недостоверности</summary>
    public enum InvalidParameterRangeType
    {
        /// <summary>Ниже минимума допустимого диапазона</summary>
        Min,
        /// <summary>Выше максимума допустимого диапазона</summary>
        Max,
        /// <summary>Значение не меняется на всём интервале</summary>
        Unchanged
    }

    /// <summary>Интервал недостоверных значений параметра</summary>
    public class InvalidParameterRanges
    {
        public Parameter Parameter { get; internal set; }
        public InvalidParameterRangeType InvalidType { get; internal set; }
        public double TimeStart { get; internal set; }
        public double TimeEnd { get; internal set; }
        public double Duration => TimeEnd - TimeStart;
        /// <summary>Крайнее значение на интервале (наименьшее для Min, наибольшее для Max)</summary>
        public double InvalidValue { get; internal set; }
    }
}
