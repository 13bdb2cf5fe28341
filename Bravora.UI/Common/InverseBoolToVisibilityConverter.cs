/*
 * Binding converter that maps a bool to visibility in reverse: true collapses and false shows.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Bravora.UI.Common
{
    class InverseBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return (bool)value ? Visibility.Collapsed : Visibility.Visible;
            }
            // Anything that isn't a bool, including null, is treated as hidden.
            return Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Passes the value back as it is, with no conversion.
            return value;
        }
    }
}
