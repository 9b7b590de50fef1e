// Stand-in for Caliburn.Micro 3's IWindowManager and WindowManager: shows a view model in its located view as a window (WPF part).
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Shows view models as windows.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Shows the view model's view as a modal dialog and returns its dialog result.
        /// </summary>
        bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null);

        /// <summary>
        /// Shows the view model's view as a window and returns at once.
        /// </summary>
        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }

    /// <summary>
    /// Locates the view of a view model, wraps it in a Window if it is not one, binds it, activates a screen before
    /// its view shows, asks the screen's CanClose before the window closes and deactivates it after. The first
    /// window shown becomes the application's MainWindow. context and settings are not used.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        /// <summary>
        /// Shows the view model's view as a modal dialog and returns its dialog result.
        /// </summary>
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return CreateWindow(rootModel, true).ShowDialog();
        }

        /// <summary>
        /// Shows the view model's view as a window and returns at once.
        /// </summary>
        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false).Show();
        }

        private static Window CreateWindow(object rootModel, bool isDialog)
        {
            UIElement view = ViewLocator.LocateForModel(rootModel);
            ViewModelBinder.Bind(rootModel, view);
            Window window = view as Window
                ?? new Window { Content = view, DataContext = rootModel, SizeToContent = SizeToContent.WidthAndHeight };

            if (isDialog && window.Owner == null)
            {
                Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                    ?? Application.Current?.MainWindow;
                if (owner != null && owner != window && PresentationSource.FromVisual(owner) != null)
                {
                    window.Owner = owner;
                }
            }
            if (rootModel is IScreen && window.ReadLocalValue(Window.TitleProperty) == DependencyProperty.UnsetValue)
            {
                window.SetBinding(Window.TitleProperty, new Binding("DisplayName") { Mode = BindingMode.OneWay });
            }

            if (rootModel is Screen screen)
            {
                ((IActivate)screen).Activate();
                screen.CloseView = dialogResult =>
                {
                    if (isDialog && dialogResult.HasValue)
                    {
                        window.DialogResult = dialogResult;
                    }
                    else
                    {
                        window.Close();
                    }
                };
                bool closingAllowed = false;
                window.Closing += (sender, e) =>
                {
                    // CanClose is asked first; an answer that comes after this handler has returned closes the window then.
                    if (e.Cancel || closingAllowed)
                    {
                        closingAllowed = false;
                        return;
                    }
                    bool answered = false;
                    bool late = false;
                    screen.CanClose(canClose => window.Dispatcher.Invoke(() =>
                    {
                        if (!late)
                        {
                            e.Cancel = !canClose;
                        }
                        else if (canClose)
                        {
                            closingAllowed = true;
                            window.Close();
                        }
                        answered = true;
                    }));
                    if (!answered)
                    {
                        late = e.Cancel = true;
                    }
                };
                window.Closed += (sender, e) =>
                {
                    screen.CloseView = null;
                    ((IDeactivate)screen).Deactivate(true);
                };
            }
            return window;
        }
    }
}
