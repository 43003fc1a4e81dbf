/*
 * Wraps an existing IList<T> without copying it and turns each change made through the wrapper
 * into CollectionChanged and PropertyChanged events. Each change first alters the inner list, then
 * raises the collection event, then the Count and indexer notifications. Reads go straight through
 * to the inner list. Both raise helpers call the handlers one delegate at a time, marshalling each
 * call to the subscriber's thread when its target is a Dispatcher-bound object or an
 * ISynchronizeInvoke that needs it. Changes made directly on the wrapped list raise none of these
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using MathCore.Annotations;

namespace FendeVel.Utilities
{
    public class ObservableViewCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapped list is the only storage, so Count, IsReadOnly and every read reflect its
        /// current state.
        /// </summary>
        [NotNull, ItemCanBeNull] private readonly IList<T> f_Collection;

        #region NotifyPropertyChanged

        private const string c_CountPropertyName = nameof(Count);
        /// <summary>
        /// This property name is raised whenever element values may have changed, so bindings to
        /// indexed items can refresh.
        /// </summary>
        private const string c_IndexerPropertyName = "this[]";

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName][NotNull] string PropertyName = null)
        {
            // Copying the delegate into a local first means that an unsubscribe during the loop
            // does not change this raise.
            var handler = PropertyChanged;
            if(handler == null) return;
            var e = new PropertyChangedEventArgs(PropertyName);
            foreach(var @delegate in handler.GetInvocationList())
            {
                // A Dispatcher-bound target called from the wrong thread is invoked synchronously
                // through Dispatcher.Invoke. Static handlers have a null Target, so they fall
                // through to DynamicInvoke on the calling thread.
                if(@delegate.Target is System.Windows.Threading.DispatcherObject dispatcher_holder && !dispatcher_holder.CheckAccess())
                    dispatcher_holder.Dispatcher.Invoke(@delegate, this, e);
                else if(@delegate.Target is ISynchronizeInvoke sync_holder && sync_holder.InvokeRequired)
                    sync_holder.Invoke(@delegate, new object[] { this, e });
                else
                    @delegate.DynamicInvoke(this, e);
            }
        }

        private void OnCountChanged() => OnPropertyChanged(c_CountPropertyName);
        private void OnIndexerChanged() => OnPropertyChanged(c_IndexerPropertyName);

        #endregion

        #region NotifyCollectionChanged

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if(handler == null) return;
            // Each subscriber is marshalled to its own thread in the same way as in
            // OnPropertyChanged.
            foreach(var @delegate in handler.GetInvocationList())
            {
                if(@delegate.Target is System.Windows.Threading.DispatcherObject dispatcher_holder && !dispatcher_holder.CheckAccess())
                    dispatcher_holder.Dispatcher.Invoke(@delegate, this, e);
                else if(@delegate.Target is ISynchronizeInvoke sync_holder && sync_holder.InvokeRequired)
                    sync_holder.Invoke(@delegate, new object[] { this, e });
                else
                    @delegate.DynamicInvoke(this, e);
            }
        }

        private void OnCollectionChanged_Add([CanBeNull] object NewItem) =>
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, NewItem));

        private void OnCollectionChanged_Insert([CanBeNull] object NewItem, int Index) =>
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, NewItem, Index));

        private void OnCollectionChanged_Remove([CanBeNull] object OldItem, int Index) =>
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, OldItem, Index));

        private void OnCollectionChanged_Reset() =>
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        /// <summary>
        /// The Replace arguments take the new item first, then the old one, and carry no index.
        /// </summary>
        private void OnCollectionChanged_Replase([CanBeNull] object OldItem, [CanBeNull] object NewItem) =>
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, NewItem, OldItem));

        #endregion

        #region Ctor

        public ObservableViewCollection([NotNull, ItemCanBeNull] IList<T> Collection) => 
            f_Collection = Collection ?? throw new ArgumentNullException(nameof(Collection));

        #endregion

        #region ICollection<T>

        public int Count => f_Collection.Count;

        public bool IsReadOnly => f_Collection.IsReadOnly;

        public void Add(T item)
        {
            f_Collection.Add(item);
            OnCollectionChanged_Add(item);
            // Add appends to the end, so its event carries no index.
            OnCountChanged();
            OnIndexerChanged();
        }

        public void Clear()
        {
            f_Collection.Clear();
            // Clear reports a single Reset rather than one Remove per item, so listeners must read
            // the whole list again.
            OnCollectionChanged_Reset();
            OnCountChanged();
            OnIndexerChanged();
        }

        public bool Contains(T item) => f_Collection.Contains(item);

        public void CopyTo([ItemCanBeNull] T[] array, int Index) => f_Collection.CopyTo(array, Index);

        public bool Remove(T item)
        {
            // The index is looked up before removal because the item is gone afterwards.
            // IList.Remove removes the first match, which is the position IndexOf returns. If
            // Remove returns false, no event is raised.
            var item_index = IndexOf(item);
            if(!f_Collection.Remove(item)) return false;
            OnCollectionChanged_Remove(item, item_index);
            OnCountChanged();
            OnIndexerChanged();
            return true;
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => f_Collection.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => f_Collection.GetEnumerator();

        #endregion

        #region IList<T>

        [CanBeNull] public T this[int index]
        {
            get => f_Collection[index];
            set
            {
                // The index is checked before the old item is read, so an out-of-range index
                // throws without touching the list or raising any event.
                if(index < 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
                var old_item = f_Collection[index];
                f_Collection[index] = value;
                OnCollectionChanged_Replase(old_item, value);
                // A replace leaves Count unchanged, so only the indexer notification follows.
                OnIndexerChanged();
            }
        }

        public int IndexOf(T item) => f_Collection.IndexOf(item);

        public void Insert(int index, T item)
        {
            f_Collection.Insert(index, item);
            OnCollectionChanged_Insert(item, index);
            OnCountChanged();
            OnIndexerChanged();
        }

        public void RemoveAt(int index)
        {
            // The item is captured before RemoveAt so that the Remove event can report it.
            var item = this[index];
            f_Collection.RemoveAt(index);
            OnCollectionChanged_Remove(item, index);
            OnCountChanged();
            OnIndexerChanged();
        }
        #endregion
    }
}
