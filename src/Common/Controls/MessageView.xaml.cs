/*
 * Modal message box built in code, with a message, an OK button and an optional close button, all
 * exposed as dependency properties for its template. Callers use only the static Show, which
 * reuses one static instance while it is open, fills in the properties and blocks in ShowDialog.
 * The buttons' commands set DialogResult, and that value becomes Show's return value. Closing
 * clears the static field, so the next Show builds a fresh window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BrivoDor.Common.Controls
{
    public class MessageView : Window
    {
        #region constructor

        /// <summary>
        /// Shared by Show and by the Ok and CloseWindow callbacks. It is non-null only while a
        /// window exists.
        /// </summary>
        private static MessageView _messageView = null;
        private static string _ok, _close;
        /// <summary>
        /// Private, so instances come only from Show. The localized button captions are fetched
        /// here into the static fields each time a new window is built.
        /// </summary>
        private MessageView()
        {
            Closing += MessageView_Closing;
            this.Height = 200;
            this.Width = 500;
            this.Background = new SolidColorBrush(Colors.WhiteSmoke);
            WindowStyle = System.Windows.WindowStyle.None;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            _ok = GlobalMethodHandler.GetStringFromID("HPDU_OK_BUTTON");
            _close = GlobalMethodHandler.GetStringFromID("HPDU_APPLN_CLOSE");
        }

        /// <summary>
        /// Clears the shared instance, because a closed WPF window cannot be shown again. The next
        /// Show then builds a new one.
        /// </summary>
        private void MessageView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _messageView = null;
        }

        #endregion

        #region properties

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string OKButtonText
        {
            get { return (string)GetValue(OKButtonTextProperty); }
            set { SetValue(OKButtonTextProperty, value); }
        }

        public ICommand OKButtonCommand
        {
            get { return (ICommand)GetValue(OKButtonCommandProperty); }
            set { SetValue(OKButtonCommandProperty, value); }
        }
        
        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }
        
        public string CloseButtonText
        {
            get { return (string)GetValue(CloseButtonTextProperty); }
            set { SetValue(CloseButtonTextProperty, value); }
        }

        public ICommand CloseButtonCommand
        {
            get { return (ICommand)GetValue(CloseButtonCommandProperty); }
            set { SetValue(CloseButtonCommandProperty, value); }
        }

        #endregion

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string),
                typeof(MessageView));

        public static readonly DependencyProperty OKButtonTextProperty =
          DependencyProperty.Register("OKButtonText", typeof(string),
              typeof(MessageView));

        public static readonly DependencyProperty OKButtonCommandProperty =
          DependencyProperty.Register("OKButtonCommand", typeof(ICommand),
              typeof(MessageView));

        public static readonly DependencyProperty ShowCloseButtonProperty =
         DependencyProperty.Register("ShowCloseButton", typeof(bool),
             typeof(MessageView));
        
        public static readonly DependencyProperty CloseButtonTextProperty = 
            DependencyProperty.Register("CloseButtonText", typeof(string), 
            typeof(MessageView));

        public static readonly DependencyProperty CloseButtonCommandProperty = 
            DependencyProperty.Register("CloseButtonCommand", typeof(ICommand), 
            typeof(MessageView));

        /// <summary>
        /// Returns true when OK is pressed and false when the close button is pressed. Calling it
        /// blocks until the dialog closes.
        /// </summary>
        public static bool Show(string messgeText, string okButtonText = "OK", bool showCloseButton = true, string closeButtonText = "Close")
        {
            if (_messageView == null)
            {
                _messageView = new MessageView();
            }
            // Only the exact default literal "OK" (case-sensitive) is swapped for the localized
            // caption. Any other text, such as "ok" or "Accept", is shown as given.
            if (okButtonText.Equals("OK"))
            {
                okButtonText = _ok;
            }
            _messageView.OKButtonCommand = new RelayCommand(param => _messageView.Ok(), null);
            _messageView.Message = messgeText;
            _messageView.OKButtonText = okButtonText;

            // When false, nothing is set, so ShowCloseButton keeps its registered default of false
            // on the freshly built window.
            if (showCloseButton)
            {
                _messageView.ShowCloseButton = true;                
                _messageView.CloseButtonCommand = new RelayCommand(param => _messageView.CloseWindow(), null);
                if (closeButtonText.Equals("Close"))
                {
                    closeButtonText = _close;
                }
                _messageView.CloseButtonText = closeButtonText;
            }

            // ShowDialog returns a nullable bool, and Value reads the DialogResult that the button
            // commands set.
            return _messageView.ShowDialog().Value; 
        }

        /// <summary>
        /// Setting DialogResult on a modal window closes it and makes ShowDialog return this value.
        /// </summary>
        private void Ok()
        { 
            _messageView.DialogResult = true; 
        }

        private void CloseWindow()
        {
            _messageView.DialogResult = false;
        }
    }

}
