using System;
using System.Globalization;
using Xamarin.Forms;

namespace CastNet2App.Controls
{
    /// <summary>
    /// Binds a flag inverted, e.g. IsVisible to the opposite of IsEmptyDevice.
    /// </summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
