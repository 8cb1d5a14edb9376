using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Remember
{
    /// <summary>
    /// A one-way converter that shows a DayTask's text and appends its count when it is above one.
    /// For example, text "Review" with count 3 becomes "Review * 3".
    /// </summary>
    public class TextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Remember.DayTask dayTask = (DayTask)value;

            if (dayTask.Count > 1)
                return String.Format("{0} * {1}", dayTask.Task.Text, dayTask.Count);
            else
                return dayTask.Task.Text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
