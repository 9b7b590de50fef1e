/*
 * Splits a MAC address across six hexadecimal text boxes and exposes it as one Text dependency
 * property. Each edit empties a box that holds any non-hex character, then joins all six boxes
 * with colons into TextProperty. A box that reaches two characters passes focus to the next box.
 * Assigning Text in code splits the value back into the boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace BrivoDor.Views
{
    /// <summary>
    /// Interaction logic for MacAddressTextBox.xaml
    /// </summary>
    public partial class MacAddressTextBox : UserControl
    {
        /// <summary>
        /// Defaults to an empty string until the first edit or assignment stores the joined colon
        /// form.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MacAddressTextBox), new UIPropertyMetadata(""));
        bool focusMoved;

        public MacAddressTextBox()
        {
            InitializeComponent();

            this.Loaded += MacAddressControl_Loaded;
        }

        /// <summary>
        /// clears the textbox when it holds a character that is not hexadecimal (0-9, a-f, A-F)
        /// </summary>
        /// <param name="sender"></param>
        private static void TextboxTextCheck(object sender)
        {
            TextBox txtbox = (TextBox)sender;
            string textboxContant = txtbox.Text;

            if (string.Empty != textboxContant)
            {
                foreach (char chrTmp in textboxContant)
                {
                    // Each character is tested on its own, and a single bad one empties the whole
                    // box, so typing 'g' after 'a' leaves an empty box rather than 'a'. Clearing
                    // raises TextChanged again, which runs this check on the empty text and
                    // rejoins the parts.
                    if (!(Regex.IsMatch(chrTmp.ToString(), @"[0-9a-fA-F]")))
                    {
                        txtbox.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// after loading, focus on text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MacAddressControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtboxFirstPart.Focus();
        }

        /// <summary>
        /// user Input checking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbox_TextChanged(object sender, TextChangedEventArgs e)
        {
                // The check runs before the join, so a box that was just cleared adds an empty
                // part; an emptied second box gives "AB::EF:01:23:45".
                TextboxTextCheck(sender);            
                // What the user types reaches Text (and a binding on it) as "xx:xx:xx:xx:xx:xx".
                SetValue(TextProperty, string.Join(":", txtboxFirstPart.Text, txtboxSecondPart.Text, txtboxThirdPart.Text, txtboxFourthPart.Text, txtboxFifthPart.Text, txtboxSixthPart.Text));
        }

        /// <summary>
        /// textbox control Text method
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                // The value must hold at least six colon-separated parts or indexing throws, and
                // any parts past the sixth are ignored. Each box assignment raises TextChanged,
                // which writes partial joins into TextProperty until the final SetValue stores the
                // value itself.
                string[] splitedMac = value.Split(':');
                txtboxFirstPart.Text = splitedMac[0];
                txtboxSecondPart.Text = splitedMac[1];
                txtboxThirdPart.Text = splitedMac[2];
                txtboxFourthPart.Text = splitedMac[3];
                txtboxFifthPart.Text = splitedMac[4];
                txtboxSixthPart.Text = splitedMac[5];

                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// automatic focus change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtbox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
                TextBox currentTextbox = (TextBox) sender;
                // Only a full two-digit box moves focus on. The sixth box has no case, so focus
                // stays there once the address is complete.
                if (currentTextbox.Text.Length == 2)
                {
                    switch (currentTextbox.Name)
                    {
                        case "txtboxFirstPart":
                            txtboxSecondPart.Focus();
                            break;
                        case "txtboxSecondPart":
                            txtboxThirdPart.Focus();
                            break;
                        case "txtboxThirdPart":
                            txtboxFourthPart.Focus();
                            break;
                        case "txtboxFourthPart":
                            txtboxFifthPart.Focus();
                            break;
                        case "txtboxFifthPart":
                            txtboxSixthPart.Focus();
                            break;
                    }
                }
        }
    }

}
