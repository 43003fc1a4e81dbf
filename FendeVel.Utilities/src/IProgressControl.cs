/*
 * Declares how a long operation is driven and watched: progress values, status text, both
 * together, or information text, each through its own IProgress sink. Cancellation and closing are
 * exposed as events, as tasks and as a token, and disposing releases the control.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FendeVel.Utilities
{
    /// <summary>Управление длительной операцией: прогресс, статус, информация и отмена</summary>
    public interface IProgressControl<T> : IProgress<T>, IProgress<(T value, string status)>, IDisposable
    {
        event EventHandler OnDialogCancelled;
        event EventHandler OnDialogClosed;

        Task DialogCancelled { get; }
        Task DialogClosed { get; }

        IProgress<T> Progress { get; }
        IProgress<string> Status { get; }
        IProgress<(T value, string status)> ProgressStatus { get; }
        IProgress<string> Information { get; }

        CancellationToken Cancel { get; }

        void ThrowIfCancelRequested();
    }
}
