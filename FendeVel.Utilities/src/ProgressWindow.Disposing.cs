/*
 * Closes the window when it is disposed as a progress control. Off the UI thread, the method calls
 * itself again through a synchronous Dispatcher.Invoke, so the closed event is raised on the UI
 * thread.
 */
using System;

namespace FendeVel.Utilities
{
    public partial class ProgressWindow
    {
        /// <summary>Освобождение окна как IProgressControl: окно закрывается (из любого потока)</summary>
        private void OnProgressDisposed()
        {
            if (Dispatcher.CheckAccess())
            {
                if (IsLoaded || IsVisible) Close();
                _OnDialogClosed?.Invoke(this, EventArgs.Empty);
            }
            else
                Dispatcher.Invoke(OnProgressDisposed);
        }
    }
}
