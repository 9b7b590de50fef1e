/*
 * Button subclass adding one Image dependency property, null by default, for its template to draw;
 * clicks work as in Button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrivoDor.Common.Controls
{
    public class ImageButton : Button
    {
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource),
            typeof(ImageButton), new UIPropertyMetadata(null));
    }
}
