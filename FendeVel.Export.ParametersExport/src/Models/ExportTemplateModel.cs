using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FendeVel.ContainerCore;
using FendeVel.Export.ParametersExport.Model;
using MathCore.ViewModels;

namespace FendeVel.Export.Models
{
    /// <summary>
    /// Набор шаблонов экспорта, хранимый в файле "&lt;имя набора&gt;.xml" каталога
    /// %AppData%\FendeVel\ExportTemplates. Параметры шаблона хранятся идентификаторами; при загрузке они
    /// берутся из базы параметров конфигурации шаблона (каталог "databases" программы)
    /// </summary>
    public class ExportTemplateModel : ViewModel
    {
        private static readonly string __TemplatesDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FendeVel", "ExportTemplates");

        private readonly string _FilePath;

        /// <summary>Имя набора шаблонов</summary>
        public string Name { get; }

        private ObservableCollection<BaseExportTemplateModel> _Filters = new ObservableCollection<BaseExportTemplateModel>();
        /// <summary>Шаблоны</summary>
        public ObservableCollection<BaseExportTemplateModel> Filters { get => _Filters; set => Set(ref _Filters, value); }

        private BaseExportTemplateModel _SelectedFilter;
        /// <summary>Выбранный шаблон</summary>
        public BaseExportTemplateModel SelectedFilter { get => _SelectedFilter; set => Set(ref _SelectedFilter, value); }

        private string _LastUsedFilterName;
        /// <summary>Имя последнего использованного шаблона</summary>
        public string LastUsedFilterName { get => _LastUsedFilterName; set => Set(ref _LastUsedFilterName, value); }

        /// <param name="Name">Имя набора шаблонов (имя файла)</param>
        public ExportTemplateModel(string Name)
        {
            this.Name = Name;
            _FilePath = Path.Combine(__TemplatesDirectory, Name.GetValidFileName() + ".xml");
            Load();
        }

        private void Load()
        {
            if (!File.Exists(_FilePath)) return;
            try
            {
                var root = XDocument.Load(_FilePath).Root;
                if (root is null) return;
                var containers = new Dictionary<string, ParametersContainer>();
                foreach (var e in root.Elements("Template"))
                {
                    var configuration_name = (string)e.Attribute("Configuration");
                    var configuration = DbLightConfigurations.Configurations.FirstOrDefault(c => c.Name == configuration_name);
                    var template = new BaseExportTemplateModel
                    {
                        Configuration = configuration,
                        SettingName = (string)e.Attribute("Name"),
                        CountOfDigitsAfterDot = (int?)e.Attribute("Digits") ?? 4,
                        UTC = (bool?)e.Attribute("UTC") ?? false,
                        SelectedFrequency = (double?)e.Attribute("Frequency") ?? 1,
                        ShowOnlyRegistred = (bool?)e.Attribute("ShowOnlyRegistred") ?? false,
                        Extension = (string)e.Attribute("Extension") ?? ".csv"
                    };
                    var container = GetContainer(configuration, containers);
                    if (container != null)
                        foreach (var id in e.Elements("Parameter").Select(p => (int)p.Attribute("ID")))
                            if (container.Parameters.FirstOrDefault(p => p.ID == id) is { } parameter)
                                template.ParametersToExport.Add(parameter);
                    Filters.Add(template);
                }
                LastUsedFilterName = (string)root.Attribute("LastUsed");
                SelectedFilter = Filters.FirstOrDefault(f => f.SettingName == LastUsedFilterName) ?? Filters.FirstOrDefault();
            }
            catch (Exception e)
            {
                Trace.TraceError($"Ошибка чтения шаблонов экспорта {_FilePath}: {e}");
            }
        }

        private static ParametersContainer GetContainer(DbLightConfiguration configuration, Dictionary<string, ParametersContainer> containers)
        {
            if (configuration?.ContainerFileName is null) return null;
            if (!containers.TryGetValue(configuration.ContainerFileName, out var container))
                containers[configuration.ContainerFileName] = container = ParametersContainer.LoadContainer(
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "databases", configuration.ContainerFileName));
            return container;
        }

        /// <summary>Сохранить шаблоны в файл</summary>
        /// <returns>Истина, если файл записан</returns>
        public bool Save()
        {
            try
            {
                var root = new XElement("ExportTemplates", new XAttribute("Name", Name ?? string.Empty));
                if (LastUsedFilterName != null) root.Add(new XAttribute("LastUsed", LastUsedFilterName));
                foreach (var filter in Filters)
                    root.Add(new XElement("Template",
                        new XAttribute("Name", filter.SettingName ?? string.Empty),
                        new XAttribute("Configuration", filter.Configuration?.Name ?? string.Empty),
                        new XAttribute("Digits", filter.CountOfDigitsAfterDot),
                        new XAttribute("UTC", filter.UTC),
                        new XAttribute("Frequency", filter.SelectedFrequency.ToString("R", CultureInfo.InvariantCulture)),
                        new XAttribute("ShowOnlyRegistred", filter.ShowOnlyRegistred),
                        new XAttribute("Extension", filter.Extension ?? ".csv"),
                        filter.ParametersToExport.Where(p => p != null).Select(p => new XElement("Parameter",
                            new XAttribute("ID", p.ID), new XAttribute("Name", p.Name ?? string.Empty)))));
                Directory.CreateDirectory(__TemplatesDirectory);
                new XDocument(root).Save(_FilePath);
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError($"Ошибка записи шаблонов экспорта {_FilePath}: {e}");
                return false;
            }
        }
    }
}
