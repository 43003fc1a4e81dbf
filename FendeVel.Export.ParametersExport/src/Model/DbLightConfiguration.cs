using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FendeVel.Export.ParametersExport.Model
{
    /// <summary>Конфигурация базы параметров для экспорта: имя и файл базы параметров (контейнера)</summary>
    public class DbLightConfiguration
    {
        /// <summary>Имя конфигурации (по нему выбирается конфигурация контейнера: "acms" / "fdr")</summary>
        public string Name { get; set; }

        /// <summary>Имя файла базы параметров в каталоге "databases" программы</summary>
        public string ContainerFileName { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>Известные конфигурации: базы параметров "*_params.xml" каталога "databases" программы</summary>
    public static class DbLightConfigurations
    {
        /// <summary>Окончание имени файла базы параметров</summary>
        private const string __DatabaseSuffix = "_params.xml";

        private static DbLightConfiguration[] _Configurations;

        /// <summary>Конфигурации (имя - имя файла базы без окончания "_params.xml")</summary>
        public static IEnumerable<DbLightConfiguration> Configurations => _Configurations ??= FindConfigurations();

        private static DbLightConfiguration[] FindConfigurations()
        {
            var directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "databases"));
            if (!directory.Exists) return Array.Empty<DbLightConfiguration>();
            return directory.EnumerateFiles("*" + __DatabaseSuffix)
                            .OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                            .Select(f => new DbLightConfiguration
                            {
                                Name = f.Name.Substring(0, f.Name.Length - __DatabaseSuffix.Length),
                                ContainerFileName = f.Name
                            })
                            .ToArray();
        }
    }
}
