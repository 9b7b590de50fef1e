/*
 * Lookless control that stores two message strings, a hyperlink caption and a command as
 * dependency properties, so that each can be bound. The class has no logic of its own. Laying out
 * the text around the link and running the command on click are left to the control's template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrivoDor.Common.Controls
{
    public class HyperLinkTextBox : Control
    {
        public string LeftMessage
        {
            get { return (string)GetValue(LeftMessageProperty); }
            set { SetValue(LeftMessageProperty, value); }
        }

        public string RightMessage
        {
            get { return (string)GetValue(RightMessageProperty); }
            set { SetValue(RightMessageProperty, value); }
        }

        public string HyperlinkText
        {
            get { return (string)GetValue(HyperlinkTextProperty); }
            set { SetValue(HyperlinkTextProperty, value); }
        }

        public ICommand HyperlinkCommand
        {
            get { return (ICommand)GetValue(HyperlinkCommandProperty); }
            set { SetValue(HyperlinkCommandProperty, value); }
        }

        public static readonly DependencyProperty LeftMessageProperty =
            DependencyProperty.Register("LeftMessage", typeof(string),
                typeof(HyperLinkTextBox));

        public static readonly DependencyProperty RightMessageProperty =
         DependencyProperty.Register("RightMessage", typeof(string),
             typeof(HyperLinkTextBox));

        public static readonly DependencyProperty HyperlinkTextProperty =
         DependencyProperty.Register("HyperlinkText", typeof(string),
             typeof(HyperLinkTextBox));

        /// <summary>
        /// Typed as ICommand so a hyperlink in the template can bind its Command to it. It is
        /// registered with no metadata, so it stays null until something sets or binds it.
        /// </summary>
        public static readonly DependencyProperty HyperlinkCommandProperty =
         DependencyProperty.Register("HyperlinkCommand", typeof(ICommand),
             typeof(HyperLinkTextBox));
    }
}
