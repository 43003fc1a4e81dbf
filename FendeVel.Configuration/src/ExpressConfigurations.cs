/*
 * Keeps the known express setups as an observable collection and finds them by name, by file name
 * or by full file path. One shared instance is created lazily and gets a default entry whenever it
 * is read while empty. Events gives each setup's event table keyed by setup name, built from
 * GetEvents for lookups and EnummConfigurationsEvents for enumeration. GetAlternative swaps the
 * bracketed "(acms)" or "(fdr)" suffix of a name to find its counterpart setup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MathCore;
using MathCore.Annotations;
using FendeVel.Utilities;

namespace FendeVel.Configuration
{
    public class ExpressConfigurations : ObservableCollection<ExpressConfiguration>
    {
        public static ExpressConfigurations _BaseConfigurations;

        public static ExpressConfigurations Configurations
        {
            get
            {
                var configurations = _BaseConfigurations ?? (_BaseConfigurations = new ExpressConfigurations ());

                // The default entry is added only while the collection is empty, so if it has been
                // cleared, the next read of Configurations adds it back.
                if (configurations.Count > 0) return configurations;
                configurations.Add(new ExpressConfiguration
                {
                    Name = "WELVOTEC-100B (acms)",
                    ContainerFilename = "WELVOTEC-95B_acms530_params.xml",
                    ExpressFilename = "WELVOTEC-95B_acms530_express.xml"
                });
                return configurations;
            }
        }

        /// <summary>
        /// A new wrapper is built on every read, and lookups go through GetEvents, so an unknown
        /// name gives an empty table rather than null.
        /// </summary>
        [NotNull]
        public IDictionary<string, IDictionary<int, string>> Events => new LamdaDictionary<string, IDictionary<int, string>>(GetEvents, EnummConfigurationsEvents);

        private DictionaryKeySafe<int,string> GetEvents(string name)
        {
            // The first setup that matches wins, so a duplicate name or file name later in the
            // collection is never reached.
            var configuration = this.FirstOrDefault(e => ConfigurationWithStrEqualsComparer(e, name));
            return configuration is null
                ? new DictionaryKeySafe<int, string>()
                : configuration.EventsDictionary;
        }

        private static bool ConfigurationWithStrEqualsComparer([NotNull] ExpressConfiguration configuration, string str)
        {
            if (string.Equals(configuration.Name, str, StringComparison.InvariantCultureIgnoreCase))
                return true;
            // Only the file name parts are compared, so a full path in any folder matches a setup
            // whose stored file has the same name.
            if (string.Equals(Path.GetFileName(configuration.ContainerFilename), Path.GetFileName(str), StringComparison.InvariantCultureIgnoreCase))
                return true;
            if (string.Equals(Path.GetFileName(configuration.ExpressFilename), Path.GetFileName(str), StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }

        private IEnumerable<KeyValuePair<string, IDictionary<int, string>>> EnummConfigurationsEvents()
        {
            // ToDictionary throws if two setups share exactly the same Name.
            return from b in this.ToDictionary(e => e.Name, e => e.EventsDictionary) select new KeyValuePair<string, IDictionary<int, string>>(b.Key, b.Value);
        }

        /// <summary>
        /// Full paths are compared ignoring case, and the result is null when no setup matches.
        /// </summary>
        public  ExpressConfiguration FindByExpressFile(FileInfo ExpressFile) => this.FirstOrDefault(configuration => configuration.ExpressFile.FullName.Equals(ExpressFile.FullName, StringComparison.OrdinalIgnoreCase));

        public ExpressConfiguration FindByContainerFile(FileInfo ContainerFile) => this.FirstOrDefault(configuration => configuration.ContainerFile.FullName.Equals(ContainerFile.FullName, StringComparison.OrdinalIgnoreCase));

        public ExpressConfiguration GetAlternative(ExpressConfiguration Configuration)
        {
            // A name without a bracketed word, such as "WELVOTEC-100B", fails to match and gives
            // null.
            var configType_pattern = Regex.Match(Configuration.Name, @"(?<name>[^(]+)\s?\((?<type>\w+)\)");
            if (configType_pattern is null || !configType_pattern.Success)
                return null;
            var config_name = configType_pattern.Groups["name"].Value;
            var config_type = configType_pattern.Groups["type"].Value.ToLower();
            // The type is lower-cased first, so "(ACMS)" also maps to "(fdr)", and any other type
            // has no counterpart.
            var another_config_type = config_type switch
            {
                "acms" => "(fdr)",
                "fdr" => "(acms)",
                _ => null
            };
            if (another_config_type is null)
                return null;
            // The name group may end in a space, so "WELVOTEC-100B (acms)" gives "WELVOTEC-100B "
            // and the other setup must start with that and end with "(fdr)", both
            // case-insensitively.
            return this.FirstOrDefault(cfg =>
                cfg.Name.StartsWith(config_name, StringComparison.OrdinalIgnoreCase) 
                && cfg.Name.EndsWith(another_config_type, StringComparison.OrdinalIgnoreCase));
        }
    }
}
