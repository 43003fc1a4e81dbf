/*
 * Builds commands from delegates. The typed command converts the binding parameter to T, then
 * checks the IsCanExecute flag, the conversion and the optional predicate, in that order. Execute
 * repeats this check and does nothing when it fails. The untyped command adapts parameterless
 * delegates.
 */
using System;
using System.Globalization;

namespace FendeVel.Utilities.Commands
{
    /// <summary>Команда из делегатов</summary>
    public class LambdaCommand : LambdaCommand<object>
    {
        /// <summary>
        /// The wrapping lambda is never null, so the base constructor cannot catch a null Execute,
        /// and the body checks it instead.
        /// </summary>
        public LambdaCommand(Action Execute, Func<bool> CanExecute = null)
            : this(_ => Execute(), CanExecute is null ? null : _ => CanExecute()) { if (Execute is null) throw new ArgumentNullException(nameof(Execute)); }

        public LambdaCommand(Action<object> Execute, Func<object, bool> CanExecute = null) : base(Execute, CanExecute) { }
    }

    /// <summary>Команда из делегатов с типизированным параметром</summary>
    public class LambdaCommand<T> : Command
    {
        private readonly Action<T> _Execute;
        private readonly Func<T, bool> _CanExecute;

        private bool _IsCanExecute = true;

        /// <summary>Разрешение на выполнение, задаваемое извне</summary>
        public bool IsCanExecute
        {
            get => _IsCanExecute;
            set
            {
                // CanExecuteChanged is raised only when the value really changes.
                if (_IsCanExecute == value) return;
                _IsCanExecute = value;
                OnCanExecuteChanged();
            }
        }

        public LambdaCommand(Action<T> Execute, Func<T, bool> CanExecute = null)
        {
            _Execute = Execute ?? throw new ArgumentNullException(nameof(Execute));
            _CanExecute = CanExecute;
        }

        /// <summary>Приводит параметр команды к T (значения из разметки приходят строками)</summary>
        private static bool TryGetValue(object parameter, out T value)
        {
            switch (parameter)
            {
                case T v: value = v; return true;
                // Null converts only for reference types and Nullable types. For int it fails, so
                // the command stays disabled.
                case null: value = default; return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
                // For T = double, "1.5" gives 1.5 whatever the UI culture. "abc" throws a
                // FormatException, which is caught, so the method returns false.
                case IConvertible when typeof(IConvertible).IsAssignableFrom(Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)):
                    try
                    {
                        value = (T)Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
                        return true;
                    }
                    catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException) { }
                    break;
            }
            value = default;
            return false;
        }

        public override bool CanExecute(object parameter) =>
            _IsCanExecute && TryGetValue(parameter, out var value) && (_CanExecute?.Invoke(value) ?? true);

        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter) || !TryGetValue(parameter, out var value)) return;
            _Execute(value);
        }
    }
}
