using System;
using System.Globalization;
using Xamarin.Forms;

namespace PRIDALOR.Converters
{
    /// <summary>
    /// "SeeMore": the read-more link shows only for a message (its LineLength in characters) too
    /// long for the two lines the notification text starts with.
    /// </summary>
    public class VisibilityConverter : IValueConverter
    {
        const int TwoLinesLength = 80;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (string)parameter == "SeeMore" && value is int length && length > TwoLinesLength;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
