using Remember.Data;

namespace Remember
{
    /// <summary>
    /// A study as the calendar cell shows it: its first review of the day and how many fall on it.
    /// </summary>
    public class DayTask
    {
        public Tasks Task { get; set; }

        public int Count { get; set; }
    }
}
