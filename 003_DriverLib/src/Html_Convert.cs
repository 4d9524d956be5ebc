/*
 * Implements the WPF value converter contract for bindings; both directions ignore every argument
 * and return a new, empty object.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Threading;



namespace Driver_Lib
{
    public class Html_Convert : System.Windows.Data.IValueConverter
    {
         
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object();
        }
    }
}
