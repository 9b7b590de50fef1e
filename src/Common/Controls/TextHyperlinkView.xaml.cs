/*
 * Modal dialog built in code that shows a message split around a "%1" placeholder, with a
 * clickable link in between, plus OK and optional close buttons. The static Show keeps one shared
 * window while it is open, fills in its dependency properties and blocks in ShowDialog. The OK and
 * close commands set DialogResult, which Show returns. The link command instead acts on the link
 * type that Show stored, and it leaves the dialog open.
 */
using BrivoDor.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BrivoDor.Common.Controls
{
    public class TextHyperlinkView : Window
    {
        #region constructor

        /// <summary>
        /// Shared by Show and the command callbacks. The Closing handler resets it to null, so each
        /// Show after a close gets a new window.
        /// </summary>
        private static TextHyperlinkView _texthyperlinkView = null;
        /// <summary>
        /// Static, so it holds the type from the most recent Show, and Hyperlink reads it when the
        /// link is clicked.
        /// </summary>
        private static string HyperlinkType;
        private TextHyperlinkView()
        {
            Closing += TextHyperlinkView_Closing;
            this.Height = 175;
            this.Width = 550;
            this.Background = new SolidColorBrush(Colors.WhiteSmoke);
            WindowStyle = System.Windows.WindowStyle.None;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            ResizeMode = System.Windows.ResizeMode.NoResize;
        }

        private void TextHyperlinkView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _texthyperlinkView = null;
        }
#endregion

        #region dependency properties
        public static readonly DependencyProperty LinkMessageProperty =
            DependencyProperty.Register("LinkMessage", typeof(string),
                typeof(TextHyperlinkView));

        public static readonly DependencyProperty NextMessageProperty =
           DependencyProperty.Register("NextMessage", typeof(string),
               typeof(TextHyperlinkView));

        public static readonly DependencyProperty LinkOKButtonTextProperty =
          DependencyProperty.Register("LinkOKButtonText", typeof(string),
              typeof(TextHyperlinkView));

        public static readonly DependencyProperty LinkOKButtonCommandProperty =
          DependencyProperty.Register("LinkOKButtonCommand", typeof(ICommand),
              typeof(TextHyperlinkView));

        public static readonly DependencyProperty LinkShowCloseButtonProperty =
         DependencyProperty.Register("LinkShowCloseButton", typeof(bool),
             typeof(TextHyperlinkView));
        public static readonly DependencyProperty DotShowCloseButtonProperty =
         DependencyProperty.Register("DotShowCloseButton", typeof(bool),
             typeof(TextHyperlinkView));

        public static readonly DependencyProperty ShowHyperlinkProperty =
         DependencyProperty.Register("ShowHyperlink", typeof(bool),
             typeof(TextHyperlinkView));

        public static readonly DependencyProperty HyperlinkTextProperty =
         DependencyProperty.Register("HyperlinkText", typeof(string),
             typeof(TextHyperlinkView));

        public static readonly DependencyProperty LinkCloseButtonTextProperty =
            DependencyProperty.Register("LinkCloseButtonText", typeof(string),
            typeof(TextHyperlinkView));

        public static readonly DependencyProperty LinkCloseButtonCommandProperty =
            DependencyProperty.Register("LinkCloseButtonCommand", typeof(ICommand),
            typeof(TextHyperlinkView));

        public static readonly DependencyProperty HyperlinkCommandProperty =
            DependencyProperty.Register("HyperlinkCommand", typeof(ICommand),
            typeof(TextHyperlinkView));
        #endregion

        #region properties
        public string LinkMessage
        {
            get { return (string)GetValue(LinkMessageProperty); }
            set { SetValue(LinkMessageProperty, value); }
        }
        public string NextMessage
        {
            get { return (string)GetValue(NextMessageProperty); }
            set { SetValue(NextMessageProperty, value); }
        }

        public string LinkOKButtonText
        {
            get { return (string)GetValue(LinkOKButtonTextProperty); }
            set { SetValue(LinkOKButtonTextProperty, value); }
        }

        public ICommand LinkOKButtonCommand
        {
            get { return (ICommand)GetValue(LinkOKButtonCommandProperty); }
            set { SetValue(LinkOKButtonCommandProperty, value); }
        }

        public bool LinkShowCloseButton
        {
            get { return (bool)GetValue(LinkShowCloseButtonProperty); }
            set { SetValue(LinkShowCloseButtonProperty, value); }
        }

        public bool DotShowCloseButton
        {
            get { return (bool)GetValue(DotShowCloseButtonProperty); }
            set { SetValue(DotShowCloseButtonProperty, value); }
        }

        public bool ShowHyperlink
        {
            get { return (bool)GetValue(ShowHyperlinkProperty); }
            set { SetValue(ShowHyperlinkProperty, value); }
        }

        public string HyperlinkText
        {
            get { return (string)GetValue(HyperlinkTextProperty); }
            set { SetValue(HyperlinkTextProperty, value); }
        }

        public string LinkCloseButtonText
        {
            get { return (string)GetValue(LinkCloseButtonTextProperty); }
            set { SetValue(LinkCloseButtonTextProperty, value); }
        }

        public ICommand LinkCloseButtonCommand
        {
            get { return (ICommand)GetValue(LinkCloseButtonCommandProperty); }
            set { SetValue(LinkCloseButtonCommandProperty, value); }
        }

        public ICommand HyperlinkCommand
        {
            get { return (ICommand)GetValue(HyperlinkCommandProperty); }
            set { SetValue(HyperlinkCommandProperty, value); }
        }

        /// <summary>
        /// Returns true for OK and false for the close button. The link text is taken as given and
        /// only gets a trailing '.' added by the placeholder rule below.
        /// </summary>
        public static bool Show(string messageText, string okButtonText = "OK", bool showCloseButton = true, string closeButtonText = "Close", bool showHyperlink = false, string strHyperlinkText = "Text", string strHyperlinkType = "Empty")
        {
            if (_texthyperlinkView == null)
            {
                _texthyperlinkView = new TextHyperlinkView();
            }
            HyperlinkType = strHyperlinkType;

            _texthyperlinkView.LinkOKButtonCommand = new RelayCommand(param => _texthyperlinkView.Ok(), null);
            // Only the first two pieces are used. "A %1 B %1 C" gives LinkMessage "A " and
            // NextMessage " B ", and " C" is not shown.
            string[] Msgtxt = messageText.Split(new string[] { "%1" }, StringSplitOptions.None);
            String newMsg = Msgtxt.Length > 1 ? Msgtxt[1] : string.Empty;
            // True only when "%1" was present. Without it, Split returns the whole text as piece
            // 0, which contains the message, so NextMessage is left unset. An empty message is
            // handled the same way.
            if (!Msgtxt[0].Contains(messageText))
            {
                int pos = newMsg.IndexOf(".");
                // Only a '.' that comes right after the placeholder (index 0) qualifies. That '.'
                // is then moved from newMsg to the link text. For example, "Visit
                // %1. Then retry" gives "Visit ", "Support." and " Then retry".
                if (pos < 1 && pos != -1)
                {
                    newMsg = newMsg.Substring(1);
                    strHyperlinkText = strHyperlinkText + ".";                                 
                }
                _texthyperlinkView.NextMessage = newMsg;
            }
            _texthyperlinkView.LinkMessage = Msgtxt[0];
            // Unlike the default close-button captions elsewhere, both captions here are shown
            // exactly as passed, including the literal defaults.
            _texthyperlinkView.LinkOKButtonText = okButtonText;           

            // When false, LinkShowCloseButton keeps its default of false on the new window.
            if (showCloseButton)
            {                
                _texthyperlinkView.LinkShowCloseButton = true;
                _texthyperlinkView.LinkCloseButtonCommand = new RelayCommand(param => _texthyperlinkView.CloseWindow(), null);
                _texthyperlinkView.LinkCloseButtonText = closeButtonText;
            }

            // Without this flag the link stays hidden, and HyperlinkText and the link command are
            // not set.
            if (showHyperlink)
            {
                _texthyperlinkView.ShowHyperlink = true;
                _texthyperlinkView.HyperlinkCommand = new RelayCommand(param => _texthyperlinkView.Hyperlink(), null);                
                _texthyperlinkView.HyperlinkText = strHyperlinkText;
            }
            // ShowDialog's nullable result holds the DialogResult set by Ok or CloseWindow.
            return _texthyperlinkView.ShowDialog().Value;
        }
        #endregion

        /// <summary>
        /// Setting DialogResult closes the modal window and becomes the return value of Show.
        /// </summary>
        private void Ok()
        {
            _texthyperlinkView.DialogResult = true;
        }

        private void CloseWindow()
        {
            _texthyperlinkView.DialogResult = false;
        }

        /// <summary>
        /// Runs when the link is clicked. It does not touch DialogResult, so the dialog stays open.
        /// </summary>
        private void Hyperlink()
        {            
                // Any other value, including the default "Empty", matches no case, so clicking
                // does nothing.
                switch (HyperlinkType)
                {
                    // Creates a links helper and asks it to open the page identified by a
                    // constant.
                    case "HPCustomerCare":
                    HPUberHubLinks URLOpen = new HPUberHubLinks();
                    URLOpen.InvokeHubLinks(Constants.HP_PageType_1);
                    break;

                // Builds an http URL from the router address held in global data and opens it in
                // the browser.
                case "RouterWebPage":
                    string RouterIP = GlobalDataHandler.routerIPAdress;
                    GlobalMethodHandler.StartInBrowser("http://" + RouterIP);
                    break;
                }           
        }        
    }
}
