using System;
using System.Globalization;
using Xamarin.Forms;

namespace CastNet2App.Controls
{
    /// <summary>
    /// Binds a picker's index two-way, but passes back only a real choice: the -1 a picker takes
    /// while its items are replaced leaves the bound index as it was.
    /// </summary>
    public class SelectedIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => (int)value < 0 ? null : value;
    }
}
