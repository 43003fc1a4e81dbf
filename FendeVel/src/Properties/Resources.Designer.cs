// Строго типизированный класс ресурсов Properties/Resources.resx (тексты шаблонов отчётов по умолчанию)
using System.Globalization;
using System.Resources;

namespace FendeVel.ReportTemplates.Properties
{
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("FendeVel.ReportTemplates.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>Культура строк (null - текущая культура интерфейса)</summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>Имя нового отчёта: "New report"</summary>
        internal static string Text_EmptyReport => ResourceManager.GetString("Text_EmptyReport", Culture);

        /// <summary>Имя новой группы отчётов: "New group"</summary>
        internal static string Text_EmptyGroup => ResourceManager.GetString("Text_EmptyGroup", Culture);

        /// <summary>Текст новой надписи: "Type some text"</summary>
        internal static string Text_TypeSomeText => ResourceManager.GetString("Text_TypeSomeText", Culture);
    }
}
