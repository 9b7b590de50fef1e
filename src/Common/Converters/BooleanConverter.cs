using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BrivoDor.Common.Converters
{
    /// <summary>
    /// A generic converter which converts from a boolean value to the generic type.
    /// </summary>
    /// <typeparam name="T">Type to convert to.</typeparam>
    public class BooleanConverter<T> : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanConverter&lt;T&gt;" /> class.
        /// </summary>
        /// <param name="trueValue">The value which should be used when true.</param>
        /// <param name="falseValue">The value which should be used when false.</param>
        public BooleanConverter(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        /// <summary>
        /// Gets or sets the true value.
        /// </summary>
        /// <value>The value when true.</value>
        public T True { get; set; }

        /// <summary>
        /// Gets or sets the false value.
        /// </summary>
        /// <value>The value when false.</value>
        public T False { get; set; }


        /// <summary>
        /// Converts from a boolean to the <see cref="True" /> or <see cref="False" /> value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Returns <see cref="True" /> if value is true; else <see cref="False" />.</returns>
        public virtual object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Anything that is not a boxed bool, including null or the string "true", maps to
            // False.
            return value is bool && (bool)value ? True : False;
        }

        /// <summary>
        /// Converts back from the <see cref="True" /> or <see cref="False" /> to a boolean.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>true if value is equivalent to <see cref="True"/>; else false.</returns>
        public virtual object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Only a value of type T equal to True gives true. For Visibility that means Hidden
            // and Collapsed both give false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, True);
        }        
    }
}
