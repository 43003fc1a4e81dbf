using System.Collections.ObjectModel;
using FendeVel.ContainerCore;
using FendeVel.Export.ParametersExport.Model;
using MathCore.ViewModels;

namespace FendeVel.Export.Models
{
    /// <summary>Шаблон экспорта: список параметров и настройки выгрузки</summary>
    public class BaseExportTemplateModel : ViewModel
    {
        private DbLightConfiguration _Configuration;
        /// <summary>Конфигурация базы параметров, для которой составлен шаблон</summary>
        public DbLightConfiguration Configuration { get => _Configuration; set => Set(ref _Configuration, value); }

        private string _SettingName;
        /// <summary>Имя шаблона</summary>
        public string SettingName { get => _SettingName; set => Set(ref _SettingName, value); }

        private int _CountOfDigitsAfterDot = 4;
        /// <summary>Число знаков после запятой</summary>
        public int CountOfDigitsAfterDot { get => _CountOfDigitsAfterDot; set => Set(ref _CountOfDigitsAfterDot, value); }

        private bool _UTC;
        /// <summary>Время UTC</summary>
        public bool UTC { get => _UTC; set => Set(ref _UTC, value); }

        private ObservableCollection<Parameter> _ParametersToExport = new ObservableCollection<Parameter>();
        /// <summary>Выгружаемые параметры (в порядке столбцов)</summary>
        public ObservableCollection<Parameter> ParametersToExport
        {
            get => _ParametersToExport;
            set => Set(ref _ParametersToExport, value ?? new ObservableCollection<Parameter>());
        }

        private double _SelectedFrequency = 1;
        /// <summary>Частота выгрузки, Гц</summary>
        public double SelectedFrequency { get => _SelectedFrequency; set => Set(ref _SelectedFrequency, value); }

        /// <summary>Шаг выгрузки по времени, с (1 с, если частота не положительна)</summary>
        [DependencyOn(nameof(SelectedFrequency))]
        public double dt => _SelectedFrequency > 0 ? 1 / _SelectedFrequency : 1;

        private bool _ShowOnlyRegistred;
        /// <summary>Выгружать только записанные значения (без интерполяции)</summary>
        public bool ShowOnlyRegistred { get => _ShowOnlyRegistred; set => Set(ref _ShowOnlyRegistred, value); }

        private string _Extension = ".csv";
        /// <summary>Формат файла: ".csv" или ".xlsx"</summary>
        public string Extension { get => _Extension; set => Set(ref _Extension, value); }

        public override string ToString() => SettingName;
    }
}
