/*
 * Defines an attached BoldText property that turns a '|'-separated markup string into TextBlock
 * inlines. On each value change the block's text is cleared and each segment becomes a bold run, a
 * hyperlink or a plain run. Bold and plain runs get a trailing space. Each hyperlink stores its
 * address in Tag and opens it in a browser through one shared click handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BrivoDor.Common;

namespace BrivoDor.Resources.Converters
{
    public static class TextBoldConverter
    {
        /// <summary>
        /// The default is an empty string, and FormattedTextChanged runs whenever the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty BoldTextProperty = DependencyProperty.RegisterAttached("BoldText", typeof(string), typeof(TextBoldConverter), new UIPropertyMetadata("", FormattedTextChanged));

        public static string GetBoldText(DependencyObject obj)
        {
            return (string)obj.GetValue(BoldTextProperty);
        }

        public static void SetBoldText(DependencyObject obj, string value)
        {
            obj.SetValue(BoldTextProperty, value);
        }

        private static void FormattedTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBlock targets are handled, since the result is used as a TextBlock.
            TextBlock textBlock = sender as TextBlock;

            // Setting Text clears the existing inlines, so a new value replaces the old content
            // instead of appending to it.
            textBlock.Text = string.Empty;

            //Check for Link and Bold
            string textContent = e.NewValue as string;

            if (string.IsNullOrEmpty(textContent))
            {
                return;
            }

            // Example: "Press|<Bold>Next</Bold>|now" yields a run "Press ", a bold "Next " and a
            // run "now ".
            string[] boldsplits = textContent.Split('|');
            foreach (var boldsplit in boldsplits)
            {
                // A segment counts as bold only when the tags open and close it; otherwise it
                // falls through as plain text, tags included.
                if (boldsplit.StartsWith("<Bold>") && boldsplit.EndsWith("</Bold>"))
                {
                    textBlock.Inlines.Add(new Bold(new Run(boldsplit.Replace("<Bold>", "").Replace("</Bold>", "") + " ")));
                }
                else if (boldsplit.StartsWith("<Link>") && boldsplit.EndsWith("</Link>"))
                {
                    //format as <Link><URI>address</URI>#text</Link>
                    string[] tokens = boldsplit.Replace("<Link>", "").Replace("</Link>", "").Split('#');
                    string uri = string.Empty;
                    string linktext = string.Empty;

                    foreach (var token in tokens)
                    {
                        // Example: "<URI>u</URI>#Help" gives uri "u" and link text "Help". Non-URI
                        // tokens are joined without the '#'.
                        if (token.StartsWith("<URI>") && token.EndsWith("</URI>"))
                        {
                            uri = token.Replace("<URI>", "").Replace("</URI>", "");
                        }
                        else
                        {
                            linktext = linktext + token;
                        }
                    }


                    Hyperlink hyperlink = new Hyperlink(new Run(linktext));
                    // HyperlinkURI keeps only the last link's address; clicked uses it only when
                    // the sender is not a Hyperlink.
                    HyperlinkURI = uri;
                    hyperlink.Tag = uri;
                    hyperlink.Click += clicked;
                    textBlock.Inlines.Add(hyperlink);
                }
                else
                {
                    textBlock.Inlines.Add(new Run(boldsplit + " "));
                }
            }
        }

        private static string HyperlinkURI;
        /// <summary>
        /// The handler prefers the clicked link's own Tag, so each of several links opens its own
        /// address.
        /// </summary>
        private static void clicked(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            GlobalMethodHandler.StartInBrowser(hyperlink != null ? hyperlink.Tag as string : HyperlinkURI);
        }
    }
}
