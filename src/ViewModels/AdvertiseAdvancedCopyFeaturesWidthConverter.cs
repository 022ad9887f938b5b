using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Olymp.Plugins.DiscCopy.ViewModels
{
    /// <summary>
    /// This converter aims to set the width of the grid containing the UI advertisement in sensible fashion
    /// The minimum width is 0
    /// The maximum width is half of the parent container
    /// The advertise area (UI) will always be the preffered width if it can fit within 50% of the parent container
    /// In this way we cannot break the copy UI that we show by the advertise UI if there isn't enough space
    /// </summary>
    public class AdvertiseAdvancedCopyFeaturesWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects maximum width, advertise area width and the advertised flag, in that order and
        /// as double, double, bool. Other types throw an InvalidCastException. A null array gives
        /// width 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return new GridLength(0);
            }

            var maximumWidth = (double)values[0];
            var advertiseAreaWidth = (double)values[1];
            var advertised = (bool)values[2];

            // With a parent of 800: an area of 500 gives 400, an area of 300 gives 300, and not
            // advertised gives 0.
            var newWidth = advertised ? Math.Min(advertiseAreaWidth, maximumWidth * 0.5) : 0;

            return new GridLength(newWidth);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
