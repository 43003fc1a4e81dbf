using System;

namespace FendeVel.Indication.Attributes
{
    /// <summary>Параметр полётных данных, которым питается свойство индикатора</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ServerParameterAttribute : Attribute
    {
        /// <summary>Имя параметра (пустое - имя самого свойства)</summary>
        public string Name { get; }

        /// <summary>Временное смещение параметра</summary>
        public double TimeOffset { get; }

        public ServerParameterAttribute() : this(null) { }

        public ServerParameterAttribute(string Name, double TimeOffset = 0)
        {
            this.Name = Name;
            this.TimeOffset = TimeOffset;
        }
    }
}
