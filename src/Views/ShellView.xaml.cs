/*
 * Fits the main shell window to the screen at start-up, and on small screens swaps the shared text
 * and button styles for fixed-size fonts. OnInitialized reads the application's main window size
 * before changing it and shrinks it to the work area. If it shrank a window whose width was not
 * the default, it calls ChangeFontStyle. It then centres this window before letting the base class
 * finish. OnSourceInitialized records the display scale in _zoomRatio, and hovering the menu
 * checks the internet connection on a worker thread to enable or disable OpenRouter.
 */
using BrivoDor.Common;
using BrivoDor.Common.Controls;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrivoDor.Views
{
    public partial class ShellView
    {
        /// <summary>
        /// Written to only by the catch block in ChangeFontStyle.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Compared with the main window's original width: when it is exactly 1024, the window may
        /// still be shrunk but the fonts are left alone.
        /// </summary>
        private const int DEFAULT_WIDTH = 1024;

        private const int DEFAULT_HEIGHT = 720;
        /// <summary>
        /// Margin kept free inside the work area, e.g. a 1400-wide window on a 1366-wide work area
        /// becomes 1346 wide.
        /// </summary>
        private const int TOLERANCE = 20;

        /// <summary>
        /// Stays 0 unless the display scale is above 100%.
        /// </summary>
        private double _zoomRatio;

        public ShellView()
        {
            InitializeComponent();
            // Applies the application's style keyed by the Window type; FindResource throws if no
            // such resource exists.
            Style = (Style)FindResource(typeof(Window));
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Captured before any resizing so the checks below and the default-width test all use
            // the original size.
            double screenShotWidth = Application.Current.MainWindow.Width;
            double screenShotHeight = Application.Current.MainWindow.Height;
            bool adjusted = false;

            /* Reduce the window size to support smaller screen resolutions */
            if (SystemParameters.WorkArea.Width <= screenShotWidth)
            {
                // The test is <=, so a window exactly as wide as the work area is shrunk as well.
                Application.Current.MainWindow.Width = SystemParameters.WorkArea.Width - TOLERANCE;
                adjusted = true;
            }

            if (SystemParameters.WorkArea.Height <= screenShotHeight)
            {
                adjusted = true;
                Application.Current.MainWindow.Height = SystemParameters.WorkArea.Height - TOLERANCE;
            }

            // Example: a 1200-wide window on a 1100 work area shrinks to 1080 and gets the fixed
            // fonts, while a 1024-wide window on a 1000 work area shrinks but keeps its fonts.
            if (adjusted && screenShotWidth != DEFAULT_WIDTH)
            {
                ChangeFontStyle();
            }

            // Uses this window's Width and Height, and runs before base.OnInitialized so the
            // position is set before the window is shown.
            CenterLocation();
            base.OnInitialized(e);
        }

        private void CenterLocation()
        {
            // Example: a 1040-high work area and a 720-high window give Top = 160.
            Top = (SystemParameters.WorkArea.Height - Height) / 2;
            Left = (SystemParameters.WorkArea.Width - Width) / 2;
        }

        /**
         * Method to change the default DPI based fonts to a more fixed size font 
         * @params none
         * @return void
         */
        private void ChangeFontStyle()
        {
            try
            {
                // If the key is missing, `as` yields null and the loop throws; the catch logs it
                // and no style is replaced.
                var normalTextBlockStyle = Application.Current.Resources["NormalTextBlockStyle"] as Style;
                DynamicResourceExtension fontFamilyExtension = null;
                double fontSize = 11;
                // If several setters target FontFamily, the last one wins.
                foreach (var st in normalTextBlockStyle.Setters)
                {
                    var s = (Setter)st;
                    var frameworkPropertyName = s.Property.Name;
                    if (frameworkPropertyName is "FontFamily")
                    {
                        /* get the base font */
                        fontFamilyExtension = s.Value as DynamicResourceExtension;
                    }
                }

                //font size change for NormalTextBlockStyle style to 11
                var NormalTextBlockStyle = new Style(typeof(TextBlock));
                // The font family is carried over only when the old style set it through a
                // DynamicResource; otherwise the new style sets no family.
                if (fontFamilyExtension != null)
                {
                    NormalTextBlockStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, fontFamilyExtension));
                }

                NormalTextBlockStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
                NormalTextBlockStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
                // Add throws on an existing key, so the entry is removed first; DynamicResource
                // users pick up the new style, StaticResource users keep the old one.
                Application.Current.Resources.Remove("NormalTextBlockStyle");
                Application.Current.Resources.Add("NormalTextBlockStyle", NormalTextBlockStyle);
                // Based on the new 11-point style, so it inherits size and wrapping, while its own
                // FontFamily setter overrides the carried-over family.
                var NormalTextBlockHighlightedStyle = new Style(typeof(TextBlock), NormalTextBlockStyle);
                NormalTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["HpGray12Brush"]));
                NormalTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
                NormalTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, Application.Current.Resources["BaseFont"]));
                Application.Current.Resources.Remove("NormalTextBlockHighlightedStyle");
                Application.Current.Resources.Add("NormalTextBlockHighlightedStyle", NormalTextBlockHighlightedStyle);
                var NormalTextBlockLightStyle = new Style(typeof(TextBlock), NormalTextBlockStyle);
                NormalTextBlockLightStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["HpGray9Brush"]));
                NormalTextBlockLightStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, Application.Current.Resources["BaseFontLight"]));
                Application.Current.Resources.Remove("NormalTextBlockLightStyle");
                Application.Current.Resources.Add("NormalTextBlockLightStyle", NormalTextBlockLightStyle);
                //font size change for HeaderTextBlockStyle style to 14
                fontSize = 14;
                // Built from scratch like the normal style, but at 14 points and bold.
                var HeaderTextBlockStyle = new Style(typeof(TextBlock));
                if (fontFamilyExtension != null)
                {
                    HeaderTextBlockStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, fontFamilyExtension));
                }

                HeaderTextBlockStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
                HeaderTextBlockStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
                HeaderTextBlockStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["HpGray11Brush"]));
                HeaderTextBlockStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
                Application.Current.Resources.Remove("HeaderTextBlockStyle");
                Application.Current.Resources.Add("HeaderTextBlockStyle", HeaderTextBlockStyle);

                //font size change for LargeTextBlockStyle style to 12
                fontSize = 12;
                var LargeTextBlockStyle = new Style(typeof(TextBlock));
                if (fontFamilyExtension != null)
                {
                    LargeTextBlockStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, fontFamilyExtension));
                }

                LargeTextBlockStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
                LargeTextBlockStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["HpGray11Brush"]));
                LargeTextBlockStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
                Application.Current.Resources.Remove("LargeTextBlockStyle");
                Application.Current.Resources.Add("LargeTextBlockStyle", LargeTextBlockStyle);
                // Based on the new 12-point large style, adding bold and a darker brush.
                var LargeTextBlockHighlightedStyle = new Style(typeof(TextBlock), LargeTextBlockStyle);
                LargeTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
                LargeTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Application.Current.Resources["HpGray12Brush"]));
                LargeTextBlockHighlightedStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));
                Application.Current.Resources.Remove("LargeTextBlockHighlightedStyle");
                Application.Current.Resources.Add("LargeTextBlockHighlightedStyle", LargeTextBlockHighlightedStyle);
                //font size change for all buttons to 12
                int lcid = int.Parse(Thread.CurrentThread.CurrentUICulture.LCID.ToString());
                //Use font size 10 for Japanese Language for better readability. 
                if (lcid == 1041)
                {
                    // The UI culture's LCID picks the button size: 10 for 1041 and 12 for every
                    // other culture.
                    fontSize = 10;
                }
                else
                {
                    fontSize = 12;
                }
                // If DefaultButtonStyle is missing, the new style simply has no base style.
                var defaultButtonStyle = Application.Current.Resources["DefaultButtonStyle"] as Style;
                var ButtonStyle = new Style(typeof(Button), defaultButtonStyle);
                // TextBlock.FontSizeProperty is the same dependency property as Control.FontSize,
                // so the setter applies to buttons.
                ButtonStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
                // Unlike the text styles, the old entry is not removed first. If a Button-typed
                // style already exists at application level, Add throws, the catch logs it, and
                // the ImageAndTextButton style is skipped.
                Application.Current.Resources.Add(typeof(Button), ButtonStyle);
                var imagAndTextButtonStyle = Application.Current.Resources["ImageAndTextButtonStyle"] as Style;
                var ImageAndTextButtonStyle = new Style(typeof(ImageAndTextButton), imagAndTextButtonStyle);
                ImageAndTextButtonStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
                Application.Current.Resources.Add(typeof(ImageAndTextButton), ImageAndTextButtonStyle);
            }
            catch (Exception ex)
            {
                // Only the exception message is passed, and the styles replaced before the failure
                // stay in place.
                logger.Log(NLog.LogLevel.Error, "Error in ShellView:ChangeFontStyle:", ex.Message);
            }
        }

        /**
         * Method to move the hpdiagnostic gui window when clicking and dragging the top header of window
         * @params - sender - event sender
         *           e - MouseButtonEventArgs
         * @return void
         */
        private void moveRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left mouse button is down.
            DragMove();
        }

        /**
         * Method to fetch the current screen scaling
         * @params - e-SourceInitialized event args
         * @returns - void
         */
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                // M11 is the horizontal device scale, e.g. 1.25 at 125%, which gives 125 and so
                // _zoomRatio = 1.25; at 100% the field is left unchanged.
                Matrix m = source.CompositionTarget.TransformToDevice;
                Debug.WriteLine("Found screenshot reolution of " + m.M11);
                int dpiDPreServer2003 = Convert.ToInt32(100.0 * m.M11);
                if (dpiDPreServer2003 > 100)
                {
                    _zoomRatio = dpiDPreServer2003 / 100.0;
                }
            }
        }//onSourceInitialized()

        /// <summary>
        /// checks for internet connection once the menu is hovered
        /// </summary>
        private async void Menu_MouseEnter(object sender, MouseEventArgs e)
        {
            // The check runs on the thread pool so hovering does not block the UI; the await
            // resumes on the UI thread before OpenRouter is touched.
            bool internetConnection = await Task.Run(() => { return GlobalMethodHandler.IsInternetConnected(); });

            // Re-evaluated on every hover, so the item follows the latest connection result;
            // overlapping checks take effect in the order they finish.
            if (internetConnection)
            {
                OpenRouter.IsEnabled = true;
            }
            else
            {
                OpenRouter.IsEnabled = false;
            }
        }
    }
}
