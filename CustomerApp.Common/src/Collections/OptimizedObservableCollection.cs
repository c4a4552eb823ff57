/*
 * Extends ObservableCollection with IsEmpty and HasItems flags and a way to batch many edits
 * behind one refresh. Each collection or property notification first recomputes IsEmpty from the
 * current items, and HasItems is kept as its opposite. BeginMassUpdate returns a disposable that
 * turns notifications off; disposing it turns them back on and raises Count, Item[], IsEmpty,
 * HasItems and a Reset, optionally run through RunOnUiAction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CustomerApp.Common.Extensions;

namespace CustomerApp.Common.Collections
{
    [DebuggerDisplay("Count={Count}"), ExcludeFromCodeCoverage]
    public class OptimizedObservableCollection<T> : ObservableCollection<T>
    {
        #region fields
        /// <summary>
        /// Gate checked by both notification overrides; only MassUpdater changes it.
        /// </summary>
        private bool _shouldRaiseNotifications = true;
        /// <summary>
        /// Both flags start in the state of an empty collection; their setters raise events only
        /// when a value changes.
        /// </summary>
        private bool _isEmpty = true;
        private bool _hasItems;
        private Action<Action> runOnUIAction;
        #endregion

        #region constructors
        public OptimizedObservableCollection()
        {
            IsEmpty = true;
        }

        /// <summary>
        /// A null source is replaced by an empty sequence so the base constructor always gets
        /// something to copy.
        /// </summary>
        public OptimizedObservableCollection(IEnumerable<T> collection) : base(collection ?? Enumerable.Empty<T>())
        {
            IsEmpty = collection.IsNullOrEmpty();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Wrap batch edits in a using block; nothing is raised until the returned object is
        /// disposed.
        /// </summary>
        public IDisposable BeginMassUpdate()
        {
            return new MassUpdater(this);
        }
        #endregion

        #region private methods
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_shouldRaiseNotifications)
            {
                return;
            }

            // Recomputing here lets every change path, including the refresh after a mass update,
            // update the flags before listeners run.
            IsEmpty = Items.IsNullOrEmpty();
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!_shouldRaiseNotifications)
            {
                return;
            }

            IsEmpty = Items.IsNullOrEmpty();
            base.OnPropertyChanged(e);
        }
        #endregion

        #region properties
        public bool IsEmpty
        {
            get { return _isEmpty; }
            protected set
            {
                // Skipping unchanged values ends the re-entry: raising IsEmpty below calls
                // OnPropertyChanged again, which normally sets IsEmpty to the same value and
                // returns here.
                if (_isEmpty == value)
                {
                    return;
                }

                // HasItems is updated first, so its listeners run before _isEmpty takes the new
                // value.
                HasItems = !value;
                if (_isEmpty != value)
                {
                    _isEmpty = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
                    base.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
                }
            }
        }

        public bool HasItems
        {
            get { return _hasItems; }
            protected set
            {
                if (_hasItems == value)
                {
                    return;
                }

                if (_hasItems != value)
                {
                    _hasItems = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasItems)));
                    base.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasItems)));
                }
            }
        }

        public Action<Action> RunOnUiAction
        {
            get { return runOnUIAction; }
            set
            {
                // Delegate equality compares target and method, so assigning the same handler
                // again raises nothing.
                if (Equals(RunOnUiAction, value))
                {
                    return;
                }

                runOnUIAction = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RunOnUiAction)));
            }
        }
        #endregion

        private class MassUpdater : IDisposable
        {
            #region fields
            private readonly OptimizedObservableCollection<T> _parent;
            #endregion

            public MassUpdater(OptimizedObservableCollection<T> parent)
            {
                _parent = parent;
                // Turning notifications off in the constructor starts the batch as soon as
                // BeginMassUpdate returns.
                parent._shouldRaiseNotifications = false;
            }

            #region IDisposable methods
            public void Dispose()
            {
                // Re-enabled before NotifyAll runs; otherwise the overrides would swallow the
                // final events.
                _parent._shouldRaiseNotifications = true;
                if (_parent.RunOnUiAction != null)
                {
                    // The handler receives NotifyAll and decides where and when to run it, for
                    // example on the UI thread.
                    _parent.RunOnUiAction(NotifyAll);
                }
                else
                {
                    NotifyAll();
                }
            }
            #endregion
            #region private methods
            private void NotifyAll()
            {
                _parent.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                _parent.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                _parent.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsEmpty)));
                _parent.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasItems)));
                // Reset tells listeners to re-read the whole list, since the separate adds and
                // removes made during the batch were never raised.
                _parent.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            #endregion

        }

    }
}
