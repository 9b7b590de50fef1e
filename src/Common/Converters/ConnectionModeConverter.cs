/*
 * Builds a connection label for a grid column from two bound values, a connection type and a
 * security text. The Network type reads "Network" and any other type reads "USB". A non-empty
 * security text is appended in parentheses only for Network, so the values (Network, "WPA") give
 * "Network (WPA)". Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BrivoDor.Common.Converters
{
    /// <summary>
    /// To Convert boolean to Device Connection status for ConnectionStatus Column 
    /// </summary>
    internal class ConnectionModeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The order of values is fixed: values[0] must unbox to the connection type, and
            // values[1] must be non-null because its ToString supplies the security text.
            HPDiagnosticCoreLib.DeviceConnectionType type = (HPDiagnosticCoreLib.DeviceConnectionType)values[0];
            string strsecurity = values[1].ToString();
            String strresult = type.CompareTo(HPDiagnosticCoreLib.DeviceConnectionType.Network) == 0 ? "Network" : "USB";
            if (type.CompareTo(HPDiagnosticCoreLib.DeviceConnectionType.Network) == 0 && strsecurity.CompareTo("") != 0)
            {
                return strresult + " (" + strsecurity + ")";
            }
            else
            {
                return strresult;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
