using System;
using System.Globalization;
using System.Text;

namespace Remember
{
    public static class Helper
    {
        public static DateTime GetCurrentHebrewDate(bool firstDay = false, DateTime? byDate = null, int? addMonth = null)
        {
            var anyDate = byDate ?? DateTime.Today;
            var hc = new HebrewCalendar();

            var tempYear = hc.GetYear(anyDate);
            var tempMonth = hc.GetMonth(anyDate);
            var tempDay = firstDay ? 1 : hc.GetDayOfMonth(anyDate);

            var currentHebrewDate = new DateTime(tempYear, tempMonth, tempDay, 14, 0, 0, hc);

            if (addMonth != null) currentHebrewDate = hc.AddMonths(currentHebrewDate, addMonth.Value);

            return currentHebrewDate;
        }

        public static string GetHebrewJewishDateString(DateTime anyDate, bool addDayOfWeek = false, bool ShowMonth = true, bool ShowYear = true, bool showDay = false)
        {
            StringBuilder sb = new StringBuilder();
            CultureInfo info = CultureInfo.CreateSpecificCulture("he-IL");
            info.DateTimeFormat.Calendar = new HebrewCalendar();
            if (addDayOfWeek) sb.Append(anyDate.ToString("dddd", info) + " ");
            if (showDay) sb.Append(anyDate.ToString("dd", info) + " ");
            if (ShowMonth) sb.Append(anyDate.ToString("MMM", info) + " ");
            if (ShowYear) sb.Append(anyDate.ToString("y", info) ?? "");

            return sb.ToString();
        }
    }
}
