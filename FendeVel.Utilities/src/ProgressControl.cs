/*
 * Opens a non-modal progress window on the WPF application's UI thread and returns the window
 * itself as the progress and cancellation interface for a double-valued operation. Show can be
 * called from any thread; when called off the UI thread, it blocks on Dispatcher.Invoke until the
 * window exists. The constructor only forwards its reporters, token and dispose callback to the
 * generic base.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public class ProgressControl : ProgressControl<double>
    {
        public static IProgressControl<double> Show(string Title, WindowStartupLocation Location = WindowStartupLocation.CenterScreen)
        {
            var dispatcher = Application.Current.Dispatcher;

            ProgressWindow progress_window;
            // On the UI thread the window is built directly; otherwise it has to be created
            // through the dispatcher, because WPF windows belong to the thread that creates them.
            if (dispatcher.CheckAccess())
            {
                progress_window = new ProgressWindow
                {
                    WindowStartupLocation = Location,
                    ShowInTaskbar         = false,
                    Title                 = Title,
                    IsIndeterminate       = true,
                    Owner                 = Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive)
                };
                progress_window.Show();
            }
            else
                progress_window = dispatcher.Invoke<ProgressWindow>(() =>
                {
                    var window = new ProgressWindow
                    {
                        WindowStartupLocation = Location,
                        ShowInTaskbar         = false,
                        Title                 = Title,
                        IsIndeterminate       = true,
                    };
                    // In either branch FirstOrDefault yields null when no window is active, so the
                    // progress window is then shown without an owner.
                    window.Owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive);
                    window.Show();
                    return window;
                });
            return progress_window.ProgressInfo;
        }

        public ProgressControl([CanBeNull] IProgress<double>        Progress,
                               [CanBeNull] IProgress<string>        Status,
                               [CanBeNull] IProgress<(double, string)> ProgressStatus,
                               [CanBeNull] IProgress<string>        Information,
                               CancellationToken Cancel = default,
                               Action OnDispose = null) : base(Progress, Status, ProgressStatus, Information, Cancel, OnDispose) { }
    }
}
