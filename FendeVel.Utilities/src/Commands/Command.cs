using System;
using System.Windows.Input;

namespace FendeVel.Utilities.Commands
{
    /// <summary>Базовая команда: состояние доступности перепроверяется через CommandManager</summary>
    public abstract class Command : ICommand
    {
        /// <summary>Изменение свойства модели с UpdateCommandsState = true перепроверяет доступность команд</summary>
        static Command() => MathCore.ViewModels.ViewModel.CommandsStateUpdateRequested += (_, _) => CommandManager.InvalidateRequerySuggested();

        private event EventHandler _CanExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                _CanExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _CanExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>Оповещает подписчиков, что доступность команды могла измениться</summary>
        protected virtual void OnCanExecuteChanged() => _CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public virtual bool CanExecute(object parameter) => true;

        public abstract void Execute(object parameter);
    }
}
