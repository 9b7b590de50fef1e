/*
 * Maps a bound value to strike-through text decoration when its text equals one fixed marker
 * string, and to no decoration otherwise; the value must be non-null because its ToString is
 * called.
 */
using System;

namespace BrivoDor.Common.Converters
{
    class StringToTextDecorationConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object para, System.Globalization.CultureInfo culture)
        {
            if (value.ToString() == "NonHP")            
                return System.Windows.TextDecorations.Strikethrough ;
            else
                return null; 
        }

        public object ConvertBack(object value, Type targetType, object para, System.Globalization.CultureInfo culture)
        {
            return (new NotImplementedException());
        }

        #endregion
    }
}
