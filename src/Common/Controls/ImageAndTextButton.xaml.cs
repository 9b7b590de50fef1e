/*
 * Button subclass that adds caption text, an image, a corner radius and an orientation as bindable
 * dependency properties. Click handling is inherited from Button unchanged. Arranging the image
 * beside the text is left to the template, which can read Orientation for that.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrivoDor.Common.Controls
{
    public class ImageAndTextButton : Button
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, not null, so a binding that reads Text before it is set
        /// gets "".
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(ImageAndTextButton), new UIPropertyMetadata(""));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource),
            typeof(ImageAndTextButton), new UIPropertyMetadata(null));

        /// <summary>
        /// A uniform CornerRadius of 0 means square corners until a value is set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), 
            typeof(ImageAndTextButton), 
            new FrameworkPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Horizontal is the default, which a template can use to put the image and text side by
        /// side.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation),
            typeof(ImageAndTextButton), new UIPropertyMetadata(Orientation.Horizontal));
    }
}
