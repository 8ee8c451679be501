/*
 * Wraps an enumerator so that each read of Current raises an event carrying the value read, while
 * MoveNext, Reset and Dispose pass straight through to the wrapped enumerator. Callers subscribe
 * to GetCurrent before enumerating to observe items as they are consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DataONTAP.SystemSetup {
    internal class ObservableEnumeratorEventArgs<T> : EventArgs {
        public ObservableEnumeratorEventArgs(T current) {
            Current = current;
        }

        public T Current { get; private set; }
    }

    internal class ObservableEnumerator<T> : IEnumerator<T> {
        private readonly IEnumerator<T> _wrappedEnumerator;

        public ObservableEnumerator(IEnumerator<T> wrappedEnumerator) {
            _wrappedEnumerator = wrappedEnumerator;
        }

        public void Dispose() {
            _wrappedEnumerator.Dispose();
        }

        public bool MoveNext() {
            return _wrappedEnumerator.MoveNext();
        }

        public void Reset() {
            _wrappedEnumerator.Reset();
        }

        public event EventHandler<ObservableEnumeratorEventArgs<T>> GetCurrent;

        protected virtual void OnGetCurrent(ObservableEnumeratorEventArgs<T> e) {
            var handler = GetCurrent;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reads the wrapped value once, raises GetCurrent with it, then returns that same value,
        /// so the event fires on every read, including repeated reads of one position and reads
        /// through the non-generic interface.
        /// </summary>
        public T Current {
            get {
                T current = _wrappedEnumerator.Current;
                OnGetCurrent(new ObservableEnumeratorEventArgs<T>(current));
                return current;
            }
        }

        object IEnumerator.Current {
            get { return Current; }
        }
    }
}
