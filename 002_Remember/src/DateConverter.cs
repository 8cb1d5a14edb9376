/*
 * A one-way converter that formats a DateTime with the Hebrew calendar, choosing the part from the
 * binding parameter, which is matched without regard to case. MONTH uses the year-month pattern
 * "y", YEAR uses "yyy" and DAY uses "dd". Any other parameter falls back to the default ToString
 * of the date.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Remember
{
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime date = (DateTime)value;
            var paramString = (string)parameter;

            CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");
            jewishCulture.DateTimeFormat.Calendar = new System.Globalization.HebrewCalendar();
            switch (paramString.ToUpper())
            {
                case "MONTH":
                    return date.ToString("y", jewishCulture);
                case "YEAR":
                    return date.ToString("yyy", jewishCulture);
                case "DAY":
                    return date.ToString("dd", jewishCulture);
                default:
                    return date.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
