using System;
using System.Globalization;
using System.Windows.Data;

namespace BrivoDor.Common.Converters
{
    /// <summary>
    /// To Convert boolean to Device status for DeviceStatus Column 
    /// </summary>
    public class BooleanToInstallationStatusConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// convert
        /// </summary>
        /// <param name="value">value indicates Boolean</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>returns String Devicestatus</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be a bool; null or any other type throws.
            string strresult = string.Empty;                
            if ((bool)value == true)
            {
                // The installed text goes through string.Format. ConvertBack formats it the same
                // way so the two strings compare equal.
                strresult = string.Format(CultureInfo.CurrentUICulture, GlobalMethodHandler.GetStringFromID("HPDU_ENUM_INSTAL_DEVICE"), new Object[] { });
            }
            else
            {                
                strresult = (GlobalMethodHandler.GetStringFromID("HPDU_ENUM_NOT_INSTAL_DEVICE"));
            }
            return strresult;
        }

        /// <summary>
        /// convertback
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>returns Boolean value </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strAlreadyInstalled = string.Format(CultureInfo.CurrentUICulture, GlobalMethodHandler.GetStringFromID("HPDU_ENUM_INSTAL_DEVICE"), new Object[] { });
            // The comparison is exact and case-sensitive. Every other string, including the
            // not-installed text, gives false.
            if (System.Convert.ToString(value) == strAlreadyInstalled)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
