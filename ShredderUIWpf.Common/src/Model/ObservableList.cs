using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Data;
using System.Windows.Threading;

namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// A list that background code changes under lock(SyncRoot), with ObservableCollection as the
    /// copy the views bind to. The copy follows every change on the UI thread: the dispatcher of
    /// the first list made on a thread that has one. Enumeration walks a snapshot, so a loop
    /// survives changes from other threads. Bound as it is, the list shows its copy.
    /// </summary>
    public class ObservableList<T> : IEnumerable<T>, ICollectionViewFactory
    {
        private static Dispatcher _uiDispatcher;

        private readonly List<T> _list;
        private readonly SortableObservableCollection<T> _observableCollection;
        private readonly object _syncRoot = new object();
        private int _pending;

        public ObservableList()
            : this(new T[0])
        {
        }

        public ObservableList(IEnumerable<T> items)
        {
            _list = new List<T>(items);
            _observableCollection = new SortableObservableCollection<T>(_list);
            if (_uiDispatcher == null)
            {
                _uiDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            }
        }

        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        public SortableObservableCollection<T> ObservableCollection
        {
            get { return _observableCollection; }
        }

        public int Count
        {
            get { lock (_syncRoot) return _list.Count; }
        }

        public T this[int index]
        {
            get { lock (_syncRoot) return _list[index]; }
        }

        public void Add(T item)
        {
            lock (_syncRoot)
            {
                _list.Add(item);
                OnUIThread(() => _observableCollection.Add(item));
            }
        }

        public void Insert(int index, T item)
        {
            lock (_syncRoot)
            {
                _list.Insert(index, item);
                OnUIThread(() => _observableCollection.Insert(index, item));
            }
        }

        public bool Remove(T item)
        {
            lock (_syncRoot)
            {
                int index = _list.IndexOf(item);
                if (index < 0)
                {
                    return false;
                }
                RemoveAt(index);
                return true;
            }
        }

        public void RemoveAt(int index)
        {
            lock (_syncRoot)
            {
                _list.RemoveAt(index);
                OnUIThread(() => _observableCollection.RemoveAt(index));
            }
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _list.Clear();
                OnUIThread(() => _observableCollection.Clear());
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_syncRoot)
            {
                return new List<T>(_list).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public ICollectionView CreateView()
        {
            return new ListCollectionView(_observableCollection);
        }

        /// <summary>
        /// Called under the lock, so the copy gets the changes in the list's order. On the UI
        /// thread a change applies at once only when no queued one is still waiting.
        /// </summary>
        private void OnUIThread(Action change)
        {
            var dispatcher = _uiDispatcher;
            if (dispatcher == null || (dispatcher.CheckAccess() && _pending == 0))
            {
                change();
                return;
            }
            Interlocked.Increment(ref _pending);
            dispatcher.BeginInvoke(new Action(() =>
            {
                Interlocked.Decrement(ref _pending);
                change();
            }));
        }
    }
}
