/*
 * Lookless control exposing a Status value and a Text string as dependency properties for its
 * template to show; it has no logic.
 */
using System.Windows;
using System.Windows.Controls;
using BrivoDor.Model;

namespace BrivoDor.Common.Controls
{
    /// <summary>
    /// Interaction logic for StatusControl.xaml
    /// </summary>
    public class StatusControl : Control
    {
        public StatusControl()
        {
        }

        public StatusOptions Status
        {
            get { return (StatusOptions)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(StatusOptions),
                typeof(StatusControl));

        /// <summary>
        /// Registered with no metadata, so Text is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(StatusControl));
    }
}
