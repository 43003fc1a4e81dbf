// Настройки пользователя шаблонов отчётов (хранятся в user.config программы)
using System.Configuration;

namespace FendeVel.ReportTemplates.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>Размер шрифта надписей по умолчанию</summary>
        [UserScopedSetting]
        [DefaultSettingValue("12")]
        public double GlobalFontSize
        {
            get => (double)this[nameof(GlobalFontSize)];
            set => this[nameof(GlobalFontSize)] = value;
        }
    }
}
