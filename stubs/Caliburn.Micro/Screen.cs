// Stand-in for Caliburn.Micro 3's Screen and IScreen: the activation life cycle of a view model, with no WPF type.
using System;
using System.ComponentModel;

namespace Caliburn.Micro
{
    /// <summary>
    /// Something that can be activated.
    /// </summary>
    public interface IActivate
    {
        /// <summary>
        /// Activates it; the first activation initializes it.
        /// </summary>
        void Activate();
    }

    /// <summary>
    /// Something that can be deactivated, and closed with it.
    /// </summary>
    public interface IDeactivate
    {
        /// <summary>
        /// Deactivates it; <paramref name="close"/> tells that it is closed as well.
        /// </summary>
        void Deactivate(bool close);
    }

    /// <summary>
    /// A screen: a view model with a display name and an activation life cycle.
    /// </summary>
    public interface IScreen : IActivate, IDeactivate, INotifyPropertyChanged
    {
        /// <summary>
        /// The name the screen is shown and looked up by.
        /// </summary>
        string DisplayName { get; set; }
    }

    /// <summary>
    /// Base class of the screens: OnInitialize at the first activation, OnActivate at each activation,
    /// OnDeactivate at each deactivation, OnViewLoaded when a view of it has loaded.
    /// </summary>
    public class Screen : PropertyChangedBase, IScreen
    {
        private string displayName;
        private bool isActive;
        private bool isInitialized;
        private object parent;

        /// <summary>
        /// Creates the screen; its display name starts as the type's full name.
        /// </summary>
        public Screen()
        {
            displayName = GetType().FullName;
        }

        /// <summary>
        /// The name the screen is shown and looked up by.
        /// </summary>
        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange(() => DisplayName);
            }
        }

        /// <summary>
        /// Whether the screen is active.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                isActive = value;
                NotifyOfPropertyChange(() => IsActive);
            }
        }

        /// <summary>
        /// The conductor that holds the screen, if any.
        /// </summary>
        public object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                NotifyOfPropertyChange(() => Parent);
            }
        }

        /// <summary>
        /// Closes what shows the screen (its window or its conductor); set by whoever shows it.
        /// </summary>
        internal Action<bool?> CloseView { get; set; }

        void IActivate.Activate()
        {
            if (IsActive)
            {
                return;
            }

            if (!isInitialized)
            {
                isInitialized = true;
                OnInitialize();
            }

            IsActive = true;
            OnActivate();
        }

        void IDeactivate.Deactivate(bool close)
        {
            if (IsActive || (isInitialized && close))
            {
                IsActive = false;
                OnDeactivate(close);
            }
        }

        /// <summary>
        /// Tells the screen that a view of it has loaded.
        /// </summary>
        internal void ViewLoaded(object view)
        {
            OnViewLoaded(view);
        }

        /// <summary>
        /// Asks whether the screen may close; the answer goes to <paramref name="callback"/>.
        /// </summary>
        public virtual void CanClose(Action<bool> callback)
        {
            callback(true);
        }

        /// <summary>
        /// Closes the screen's window (with the dialog result) or asks its conductor to close it.
        /// </summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            Execute.OnUIThread(() => CloseView?.Invoke(dialogResult));
        }

        /// <summary>
        /// Called once, at the first activation, before OnActivate.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Called at each activation.
        /// </summary>
        protected virtual void OnActivate()
        {
        }

        /// <summary>
        /// Called at each deactivation; <paramref name="close"/> tells that the screen is closed.
        /// </summary>
        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>
        /// Called when a view of the screen has loaded.
        /// </summary>
        protected virtual void OnViewLoaded(object view)
        {
        }
    }
}
