// Stand-in for MathCore.WPF (members called by 002 FendeVel.Export.ParametersExport): the commands
// LambdaCommand, LambdaCommand<T>, Command.New, and the awaiter that makes `await Dispatcher` switch to
// the dispatcher's thread (System.Windows.Threading, the namespace 002 imports).
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;

namespace MathCore.WPF.Commands
{
    /// <summary>Base of the commands: CanExecuteChanged follows WPF's CommandManager</summary>
    public abstract class Command : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public virtual bool CanExecute(object parameter) => true;

        public abstract void Execute(object parameter);

        /// <summary>A command that runs the action</summary>
        public static LambdaCommand New(Action Execute) => new LambdaCommand(Execute);

        /// <summary>A command that runs the action with its parameter</summary>
        public static LambdaCommand<T> New<T>(Action<T> Execute) => new LambdaCommand<T>(Execute);
    }

    /// <summary>A command made of an action</summary>
    public class LambdaCommand : Command
    {
        private readonly Action _Execute;

        public LambdaCommand(Action Execute) => _Execute = Execute ?? throw new ArgumentNullException(nameof(Execute));

        public override void Execute(object parameter) => _Execute();
    }

    /// <summary>A command with a typed parameter and an optional condition</summary>
    public class LambdaCommand<T> : Command
    {
        private readonly Action<T> _Execute;
        private readonly Func<T, bool> _CanExecute;

        public LambdaCommand(Action<T> Execute, Func<T, bool> CanExecute = null)
        {
            _Execute = Execute ?? throw new ArgumentNullException(nameof(Execute));
            _CanExecute = CanExecute;
        }

        private static T Convert(object parameter) => parameter is T value ? value : default;

        public override bool CanExecute(object parameter) => _CanExecute?.Invoke(Convert(parameter)) ?? true;

        public override void Execute(object parameter)
        {
            var value = Convert(parameter);
            if (_CanExecute?.Invoke(value) ?? true) _Execute(value);
        }
    }
}

namespace System.Windows.Threading
{
    public static class MathCoreDispatcherAwaiterExtensions
    {
        /// <summary>`await dispatcher` continues on the dispatcher's thread</summary>
        public static DispatcherAwaiter GetAwaiter(this Dispatcher dispatcher) => new DispatcherAwaiter(dispatcher);
    }

    public readonly struct DispatcherAwaiter : INotifyCompletion
    {
        private readonly Dispatcher _Dispatcher;
        public DispatcherAwaiter(Dispatcher Dispatcher) => _Dispatcher = Dispatcher;
        public bool IsCompleted => _Dispatcher.CheckAccess();
        public void OnCompleted(Action continuation) => _Dispatcher.BeginInvoke(continuation);
        public void GetResult() { }
    }
}
