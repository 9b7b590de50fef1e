/*
 * Slider that draws its own numeric tick labels under the track, one at each TickFrequency step
 * from Minimum.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrivoDor.Common.Controls
{
    public class SliderControl : Slider
    {
        protected override void OnRender(DrawingContext dc)
        {
            //No of Ticks
            int iCount = (int)((Maximum - Minimum) / TickFrequency) + 1;
            
            // Tick count example: with range 0–10 and frequency 2, (10/2)+1 gives 6 and the exact
            // division lowers it to 5. The loop runs i = 0..5 and draws six labels: 0, 2, 4, 6, 8
            // and 10.
            if ((Maximum - Minimum) % TickFrequency == 0)
            {
                iCount--;
            }

            // Pixels between labels. For example, a width of 200, a frequency of 2 and a range of
            // 10 give 40 px.
            double tickSpace = RenderSize.Width * TickFrequency / (Maximum - Minimum);

            string formatString = "";
            FormattedText ft = null;

            double converted_value = 0;
            FlowDirection flowDirection = FlowDirection.LeftToRight;

            for (double i = 0; i <= iCount; i++)
            {
                int code = Thread.CurrentThread.CurrentUICulture.LCID;
                formatString = Convert.ToString(Convert.ToInt32(Minimum + (TickFrequency * i)), 10);
                // For these three culture identifiers, labels are drawn right-to-left and mirrored
                // against 10, so a value of 3 is shown as 7.
                if (code == 1025 || code == 1037 || code == 5121)
                {
                    flowDirection = FlowDirection.RightToLeft;
                    double.TryParse(formatString, out converted_value);
                    converted_value = 10 - converted_value;
                    formatString = Convert.ToString(converted_value);
                }

                ft = new FormattedText(formatString,
                CultureInfo.GetCultureInfo("en-us"),
                flowDirection,                
                new Typeface("Verdana"),
                8, Brushes.Black);

                // Each label sits at a fixed 30 px below the top of the control.
                dc.DrawText(ft, new Point((tickSpace * i), 30));
            }
        }
    }
}
