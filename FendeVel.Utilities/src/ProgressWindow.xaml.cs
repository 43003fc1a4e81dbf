/*
 * Implements a WPF progress window that is also the progress, status and cancellation sink handed
 * to background work. Progress, Status and Information are dependency properties whose setters
 * marshal to the UI thread synchronously. The reporter properties wrap those setters in
 * Progress<T> instances created on the UI thread, so their reports are posted there. Reading the
 * cancellation token marks the operation as cancellable. The cancel button cancels the shared
 * token source, and so does closing the window unless another handler vetoes the close.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public partial class ProgressWindow : Window, IProgress<string>, IProgressControl<double>, IProgress<double>, IProgress<(double value, string status)>, IDisposable
    {
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(nameof(Status), typeof(string), typeof(ProgressWindow), new PropertyMetadata(default(string)), v => v is null || v is string);

        public static readonly DependencyProperty InformationProperty =
            DependencyProperty.Register(nameof(Information), typeof(string), typeof(ProgressWindow), new PropertyMetadata(default(string)));

        /// <summary>
        /// Validation runs before coercion and accepts null, NaN or 0 to 100, so -0.1 throws.
        /// Coercion treats values above 1 as a percentage, so 50 becomes 0.5 while 0.3 and 1 stay
        /// as they are. A NaN value switches the bar to indeterminate.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register(nameof(Progress), typeof(double), typeof(ProgressWindow), new PropertyMetadata(default(double),
            (d, e) => ((ProgressWindow)d).IsIndeterminate = double.IsNaN((double)e.NewValue),
            (d, v) => ((double)v) > 1 ? (double)v / 100 : v),
            v => v is null ? true : v is double a && (double.IsNaN(a) || a >= 0 && a <= 100));

        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register(nameof(IsIndeterminate), typeof(bool), typeof(ProgressWindow), new PropertyMetadata(default(bool)));

        public string Status
        {
            get => (string)GetValue(StatusProperty);
            set => SetValueThreadSafe(StatusProperty, value);
        }

        public string Information
        {
            get => (string)GetValue(InformationProperty);
            set => SetValueThreadSafe(InformationProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValueThreadSafe(ProgressProperty, value);
        }

        /// <summary>
        /// On the UI thread the value is set directly; from any other thread the caller blocks
        /// until the dispatcher applies it at DataBind priority.
        /// </summary>
        private void SetValueThreadSafe(DependencyProperty property, object value)
        {
            if (CheckAccess())
            {
                SetValue(property, value);
                return;
            }
            Dispatcher.Invoke(new Action<DependencyProperty, object>(SetValue), DispatcherPriority.DataBind, property, value);
        }

        public bool IsIndeterminate
        {
            get => (bool)GetValue(IsIndeterminateProperty);
            set => SetValue(IsIndeterminateProperty, value);
        }

        #region CanBeCancelled : bool - Операция может быть отменена

        public static readonly DependencyProperty CanBeCancelledProperty = DependencyProperty.Register(nameof(CanBeCancelled), typeof(bool), typeof(ProgressWindow));

        [Description("Операция может быть отменена")]
        public bool CanBeCancelled
        {
            get => (bool)GetValue(CanBeCancelledProperty);
            // The setter always goes through the application dispatcher, so it can be set from
            // worker threads, as the CancellationToken getter does.
            set => Application.Current.Dispatcher.Invoke(() => SetValue(CanBeCancelledProperty, value));
        }
        #endregion

        #region Events

        public event EventHandler OnDialogCancelled;

        private event EventHandler _OnDialogClosed;

        event EventHandler IProgressControl<double>.OnDialogClosed
        {
            add    => _OnDialogClosed += value;
            remove => _OnDialogClosed -= value;
        }
        #endregion

        Task  IProgressControl<double>.DialogCancelled { get; }
        Task  IProgressControl<double>.DialogClosed    { get; }

        public CancellationToken CancellationToken
        {
            // Handing out the token has a side effect: it sets CanBeCancelled, so every reader,
            // including ThrowIfCancelRequested and the IProgressControl Cancel property, declares
            // the operation cancellable.
            get
            {
                CanBeCancelled = true;
                return _CancellationTokenSource.Token;
            }
        }

        #region Reporters

        /// <summary>
        /// Progress&lt;T&gt; captures the synchronization context current at construction, so
        /// building it on the dispatcher thread makes each report post to the UI thread instead of
        /// running on the reporting thread.
        /// </summary>
        private IProgress<T> Create<T>(Action<T> action) => Dispatcher.CheckAccess()
            ? new Progress<T>(action)
            : Dispatcher.Invoke(() => new Progress<T>(action));

        private IProgress<double> _ProgressReporter;
        /// <summary>
        /// Each reporter is created on first access and then cached in its field.
        /// </summary>
        [NotNull]
        public IProgress<double> ProgressReporter => _ProgressReporter ??= Create<double>(SetProgress);

        private IProgress<string> _StatusReporter;
        [NotNull]
        public IProgress<string> StatusReporter => _StatusReporter ??= Create<string>(SetStatus);

        private IProgress<string> _InformationReporter;

        [NotNull]
        public IProgress<string> InformationReporter => _InformationReporter ??= Create<string>(SetInformation);

        private IProgress<(double Progress, string Status)> _ProgressMessageReporter;

        [NotNull]
        public IProgress<(double Progress, string Status)> ProgressMessageReporter => _ProgressMessageReporter ??= Create<(double Progress, string Status)>(OnProgressReported);

        /// <summary>
        /// The window serves as its own control interface, and Show hands this interface to
        /// callers.
        /// </summary>
        [NotNull]
        public IProgressControl<double> ProgressInfo => this;

        #endregion

        private readonly CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();

        /// <summary>Инициализация нового окна ожидания</summary>
        public ProgressWindow() => InitializeComponent();

        private void OnProgressReported((double Progress, string Status) value)
        {
            SetProgress(value.Progress);
            SetStatus(value.Status);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) => SetCancel();

        /// <summary>
        /// If an earlier handler has already cancelled the close, nothing more happens; otherwise
        /// the token is cancelled and, since SetCancel returns true, the close goes ahead.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (e.Cancel) return;
            e.Cancel = !SetCancel();
        }

        bool SetCancel() { _CancellationTokenSource.Cancel(); return true; }

        public void SetInformation(string information) => Information = information;
        public void SetStatus(string status) => Status = status;
        public void SetProgress(double progress) => Progress = progress;
        /// <summary>
        /// Scales the value to a fraction, so 30 of 60 gives 0.5. A maximum of zero gives infinity,
        /// which validation rejects, or NaN for 0/0, which makes the bar indeterminate.
        /// </summary>
        public void SetProgress(double progress, double maximum) => Progress = (progress / maximum);

        public void SetProgressStatus((double Progress, string Message) message) => SetProgressStatus(message.Progress, message.Message);

        public void ThrowIfCancelRequested() => CancellationToken.ThrowIfCancellationRequested();

        /// <summary>
        /// A null Message clears the status, which the Status validation allows.
        /// </summary>
        public void SetProgressStatus(double value, [CanBeNull] string Message = null)
        {
            SetProgress(value);
            SetStatus(Message);
        }

        /// <summary>
        /// These direct IProgress implementations update synchronously through the setters. The
        /// reporters exposed by the IProgressControl properties below instead post through
        /// Progress&lt;T&gt;.
        /// </summary>
        void IProgress<double>.Report(double value) => SetProgress(value);

        void IProgress<string>.Report(string value) => SetStatus(value);

        void IProgress<(double value, string status)>.Report((double value, string status) value) => SetProgressStatus(value);

        [NotNull] IProgress<double>            IProgressControl<double>.Progress => ProgressReporter;
        [NotNull] IProgress<string>            IProgressControl<double>.Status => StatusReporter;
        [NotNull] IProgress<(double value, string status)>  IProgressControl<double>.ProgressStatus => ProgressMessageReporter;
        [NotNull] IProgress<string>            IProgressControl<double>.Information => InformationReporter;

        CancellationToken IProgressControl<double>.Cancel => CancellationToken;

        void IDisposable.Dispose() => OnProgressDisposed();
    }
}
