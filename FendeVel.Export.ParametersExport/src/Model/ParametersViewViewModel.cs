using System;
using System.Windows.Input;
using FendeVel.ContainerCore;
using MathCore.WPF.Commands;

namespace FendeVel.Export.ParametersExport.Model
{
    /// <summary>Модель окна выбора параметров контейнера: выбранный параметр передаётся обработчику</summary>
    public class ParametersViewViewModel : MathCore.ViewModels.ViewModel
    {
        private readonly Action<object> _OnChoose;

        /// <summary>Контейнер, параметры которого показываются</summary>
        public ParametersContainer DPC { get; }

        /// <summary>Выбрать параметр (параметр команды передаётся обработчику)</summary>
        public ICommand ChooseParameterCommand { get; }

        public ParametersViewViewModel(Action<object> OnChoose, ParametersContainer DPC)
        {
            _OnChoose = OnChoose;
            this.DPC = DPC;
            ChooseParameterCommand = new LambdaCommand<object>(p => _OnChoose?.Invoke(p), p => p != null);
        }
    }
}
