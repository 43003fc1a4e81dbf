/*
 * Bundles optional sinks for progress, status, combined progress and status, and information,
 * together with a cancellation token, into one object that working code can report through. Each
 * setter and each explicit IProgress Report method forwards to its matching sink and does nothing
 * when that sink is null. Disposing runs a callback supplied by the caller at most once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public class ProgressControl<TProgressValue> : IProgressControl<TProgressValue>
    {
        /// <summary>
        /// The creator supplies this callback, and it runs on the first Dispose(true) call.
        /// </summary>
        private readonly Action _OnDispose;
        private bool _Disposed;

        public event EventHandler OnDialogCancelled;
        public event EventHandler OnDialogClosed;

        public Task DialogCancelled { get; }
        public Task DialogClosed { get; }

        [CanBeNull]
        public virtual IProgress<TProgressValue> Progress { get; }

        [CanBeNull]
        public virtual IProgress<string> Status { get; }

        [CanBeNull]
        public virtual IProgress<(TProgressValue value, string status)> ProgressStatus { get; }

        public virtual IProgress<string> Information { get;  }

        public virtual CancellationToken Cancel { get; }

        /// <summary>
        /// Any sink may be null. The token defaults to one that is never cancelled.
        /// </summary>
        public ProgressControl(
            [CanBeNull] IProgress<TProgressValue> Progress, 
            [CanBeNull] IProgress<string> Status, 
            [CanBeNull] IProgress<(TProgressValue value, string status)> ProgressStatus, 
            [CanBeNull] IProgress<string> Information, 
            CancellationToken Cancel = default, 
            Action OnDispose = null)
        {
            _OnDispose = OnDispose;
            this.Progress = Progress;
            this.Status = Status;
            this.ProgressStatus = ProgressStatus;
            this.Information = Information;
            this.Cancel = Cancel;
        }

        /// <summary>
        /// These explicit implementations send the object's own IProgress Report calls to the same
        /// sinks that SetProgress and SetProgressStatus use.
        /// </summary>
        void IProgress<TProgressValue>.Report(TProgressValue value) => Progress?.Report(value);

        void IProgress<(TProgressValue value, string status)>.Report((TProgressValue value, string status) value) => 
            ProgressStatus?.Report(value);

        public void SetStatus(string value) => Status?.Report(value);

        public void SetInformation(string value) => Information?.Report(value);

        public void SetProgress(TProgressValue value) => Progress?.Report(value);

        public void SetProgressStatus((TProgressValue value, string status) value) => ProgressStatus?.Report(value);


        public void ThrowIfCancelRequested() => Cancel.ThrowIfCancellationRequested();

        /// <summary>
        /// Lets an instance be passed wherever a CancellationToken is expected, giving its Cancel
        /// token.
        /// </summary>
        public static implicit operator CancellationToken(ProgressControl<TProgressValue> Info) => Info.Cancel;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing. A call with disposing
            // set to false returns without running the callback.
            if(_Disposed || !disposing) return;

            _Disposed = true;
            _OnDispose?.Invoke();
        }
    }
}
