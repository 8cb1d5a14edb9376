/*
 * A one-way binding converter that turns a collection of Day cells into the first one marked
 * IsClicked, or null if none is. ConvertBack is not supported and throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Remember
{
    public class ClickedDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<Day> days = (ObservableCollection<Day>)value;
            return days.FirstOrDefault(d => d.IsClicked);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
