/*
 * A month-view user control holding 42 Day cells, six weeks starting on the Sunday on or before
 * the start date that Helper returns for the target date. BuildCalendar first generates the
 * recurring task occurrences up to the grid's last date through Handler. It then filters
 * Handler.Tasks by date range, category and text, and hands each cell the tasks on its date.
 * ClickedDay keeps the selected day across rebuilds, and a change to a day's Notes is re-raised as
 * DayChanged.
 */
using Remember.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Remember
{
    /// <summary>
    /// Interaction logic for Calendar.xaml
    /// </summary>
    public partial class Calendar : UserControl
    {
        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(Calendar));
        public static readonly DependencyProperty ClickedDayProperty = DependencyProperty.Register("ClickedDay", typeof(Day), typeof(Calendar));
        public event EventHandler<DayChangedEventArgs> DayChanged;

        /// <summary>
        /// Set both by DayClick and by BuildCalendar, which swaps in the new Day object whose date
        /// matches the previous selection.
        /// </summary>
        public Day ClickedDay
        {
            get { return (Day)GetValue(ClickedDayProperty); }
            set { SetValue(ClickedDayProperty, value); }
        }

        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set { SetValue(CurrentDateProperty, value); }
        }
        public ObservableCollection<Day> Days { get; set; }
        public ObservableCollection<string> DayNames { get; set; }
        public List<Tasks> Tasks { get; set; }

        public Calendar()
        {
            InitializeComponent();
            this.DataContext = this;
            CurrentDate = Helper.GetCurrentHebrewDate();
            DayNames = new ObservableCollection<string>() { "ראשון", "שני", "שלישי", "רביעי", "חמישי", "שישי", "שבת" };
            Days = new ObservableCollection<Day>();
            Tasks = new List<Remember.Data.Tasks>();
            BuildCalendar(Helper.GetCurrentHebrewDate());
        }

        /// <summary>
        /// Rebuilds Days from scratch. catIds and text are optional filters, and null or empty
        /// means no filtering.
        /// </summary>
        public void BuildCalendar(DateTime targetDate, List<int> catIds = null, string text = null)
        {
            Days.Clear();
            DateTime startDate = Helper.GetCurrentHebrewDate(true, targetDate);
            // The "D" format yields the enum's integer value, Sunday 0 through Saturday 6. For
            // example, a Wednesday gives 3 and startDate moves back 3 days to Sunday.
            var ndow = DayOfWeekNumber(startDate.DayOfWeek);
            if (ndow != 0) startDate = startDate.AddDays(-ndow);
            DateTime lastDate = startDate.AddDays(42);

            // Recurring occurrences are generated before the query below so that the new tasks
            // added to Handler are included in it.
            CreateInifinateTasks(lastDate);
            //Get the calender tasks only
            var tasks = Handler.Tasks.Where(t => DateInRange(startDate.Date, lastDate, t.Date) || (t.NextTask.HasValue == true && DateInRange(startDate.Date, lastDate, t.Date.AddDays(t.NextTask.Value))));
            if (catIds != null)
                tasks = tasks.Where(t => t.CategoryId.HasValue && catIds.Contains(t.CategoryId.Value));
            if (!String.IsNullOrEmpty(text))
                tasks = tasks.Where(t => t.Text.Contains(text));
            // Assigned before the loop because GetDayTasks reads this list for every cell.
            Tasks = tasks.ToList();
            CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");
            jewishCulture.DateTimeFormat.Calendar = new System.Globalization.HebrewCalendar();
            for (int i = 1; i <= 42; i++)
            {
                var day = new Day
                {
                    Date = startDate,
                    Enabled = true,
                    IsTargetMonth = targetDate.ToString("MMMM",jewishCulture) == startDate.ToString("MMMM",jewishCulture),
                    Tasks = new List<Tasks>()
                };
                GetDayTasks(ref day, lastDate);
                day.PropertyChanged += Day_Changed;
                day.IsToday = startDate == Helper.GetCurrentHebrewDate();
                // With no earlier selection, today's cell is marked clicked. Otherwise the cell
                // with the previously clicked date is marked.
                day.IsClicked = ClickedDay != null ? startDate == ClickedDay.Date : startDate == Helper.GetCurrentHebrewDate();
                Days.Add(day);
                startDate = startDate.AddDays(1);
                if (day.IsClicked)
                    ClickedDay = day;
            }
        }

        private void Day_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Notes are forwarded, and nothing is raised when no handler is
            // attached.
            if (e.PropertyName != "Notes") return;
            if (DayChanged == null) return;
            DayChanged(this, new DayChangedEventArgs(sender as Day));
        }

        /// <summary>
        /// Clears every cell's flag first so that exactly one day stays clicked. The day is taken
        /// from the DataContext of the clicked Grid.
        /// </summary>
        public void DayClick(object sender, MouseButtonEventArgs e)
        {
            foreach (var d in Days)
            {
                d.IsClicked = false;
            }
            ((sender as Grid).DataContext as Day).IsClicked = true;
            ClickedDay = ((sender as Grid).DataContext as Day);
        }

        private static int DayOfWeekNumber(DayOfWeek dow)
        {
            return Convert.ToInt32(dow.ToString("D"));
        }

        private static bool DateInRange(DateTime startDate, DateTime endDate, DateTime date)
        {
            return date >= startDate && date <= endDate;
        }
        private void GetDayTasks(ref Day day, DateTime lastDate)
        {
            var currDate = day.Date;

            // Dates are compared exactly, so a task is listed only if its date, including any time
            // part, equals the cell's date.
            day.Tasks.AddRange(Tasks.Where(t => t.Date == currDate).ToList());
        }
        private void CreateInifinateTasks(DateTime lastDate)
        {
            // Selects the recurring tasks whose next occurrence, date plus NextTask days, falls on
            // or before lastDate.
            var addTasks = Handler.InfinateTasks.Where(t => (t.Date.AddDays(Convert.ToInt32(t.NextTask)) <= lastDate)).ToList();
            foreach (var addTask in addTasks)
            {
                AddNextTask(addTask, lastDate);
            }
        }
        /// <summary>
        /// Stores a copy of the task moved forward by its interval, calls
        /// Handler.UpdateTaskNextTask on the source task, and recurses while the next occurrence
        /// still fits. For example, a task on day 1 with NextTask 10 and lastDate on day 25 adds
        /// day 11, then day 21, and stops because day 31 is past lastDate.
        /// </summary>
        private void AddNextTask(Tasks currTask, DateTime lastDate)
        {
            Tasks addTask = new Tasks()
            {
                Color = currTask.Color,
                Date = currTask.Date.AddDays(Convert.ToInt32(currTask.NextTask)),
                Text = currTask.Text,
                Alguritem = currTask.Alguritem,
                TaskId = currTask.TaskId,
                CategoryId = currTask.CategoryId,
                NextTask = currTask.NextTask
            };
            Handler.AddTask(addTask);
            Handler.UpdateTaskNextTask(currTask.Id);
            if (addTask.Date.AddDays(Convert.ToInt32(addTask.NextTask)) <= lastDate)
                AddNextTask(addTask, lastDate);
        }
    }
    /// <summary>
    /// Carries the Day whose Notes changed to DayChanged subscribers.
    /// </summary>
    public class DayChangedEventArgs : EventArgs
    {
        public Day Day { get; private set; }

        public DayChangedEventArgs(Day day)
        {
            this.Day = day;
        }
    }
}
