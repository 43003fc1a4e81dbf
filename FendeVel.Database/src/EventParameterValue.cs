using System.ComponentModel.DataAnnotations;
using FendeVel.Domain.Values;
// ReSharper disable CheckNamespace
namespace FendeVel.Database
{
    /// <summary>Значение параметра события</summary>
    public class EventParameterValue
    {
        /// <summary>Идентификатор</summary>
        public int Id { get; set; }
        /// <summary>Имя параметра</summary>
        [Required] public string ParameterName { get; set; }
        /// <summary>Значение</summary>
        public double Value { get; set; }
        /// <summary>Тип</summary>
        public ParameterValueType Type { get; set; }
    }
}
