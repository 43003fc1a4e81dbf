using System;
using System.ComponentModel;
using System.Resources;

namespace FendeVel.Database
{
    /// <summary>Формат описания аэропорта</summary>
    public enum AirportDesctiptionFormat
    {
        /// <summary>Город и название</summary>
        NameOnly,
        /// <summary>Город, страна и название</summary>
        CityCountryName,
        /// <summary>Название аэродрома</summary>
        Aerodrome
    }

    /// <summary>Язык описаний: значения передаются туда, где ожидается признак "на английском"</summary>
    public static class CurrentLanguage
    {
        public const bool English = true;
        public const bool Russian = false;
    }

    /// <summary>Уровень доступа к функциональности приложения</summary>
    public enum ApplicationFunctionalityAccessLevel
    {
        None = 0,
        Read = 1,
        Full = 2
    }

    /// <summary>Описание, читаемое из ресурсов по ключу</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _ResourceKey;
        private readonly ResourceManager _Resources;

        public LocalizedDescriptionAttribute(string ResourceKey, Type ResourceType)
        {
            _ResourceKey = ResourceKey;
            _Resources = new ResourceManager(ResourceType);
        }

        public override string Description => _Resources.GetString(_ResourceKey) ?? _ResourceKey;
    }
}

namespace FendeVel.Database.DataBase
{
    /// <summary>Описание события полёта для отчёта</summary>
    public class EventDescription
    {
        /// <summary>Код события</summary>
        public int ID { get; set; }

        /// <summary>Название события</summary>
        public string Name { get; set; }

        /// <summary>Время начала</summary>
        public string BeginTime { get; set; }

        /// <summary>Время окончания</summary>
        public string EndTime { get; set; }

        /// <summary>Этап полёта</summary>
        public string Stage { get; set; }

        /// <summary>Значение параметра</summary>
        public string ParameterValue { get; set; }
    }
}

namespace FendeVel.Domain.Values
{
    /// <summary>Тип значения параметра события</summary>
    public enum ParameterValueType
    {
        Value,
        Min,
        Max,
        Average
    }
}
