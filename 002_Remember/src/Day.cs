using Remember.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Remember
{
    /// <summary>
    /// One cell of the calendar: a date and the studies that fall on it.
    /// </summary>
    public class Day : INotifyPropertyChanged
    {
        private DateTime date;
        private bool enabled;
        private bool isTargetMonth;
        private bool isToday;
        private bool isClicked;
        private string notes;
        private List<Tasks> tasks;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime Date
        {
            get { return date; }
            set { date = value; OnPropertyChanged("Date"); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnPropertyChanged("Enabled"); }
        }

        public bool IsTargetMonth
        {
            get { return isTargetMonth; }
            set { isTargetMonth = value; OnPropertyChanged("IsTargetMonth"); }
        }

        public bool IsToday
        {
            get { return isToday; }
            set { isToday = value; OnPropertyChanged("IsToday"); }
        }

        public bool IsClicked
        {
            get { return isClicked; }
            set { isClicked = value; OnPropertyChanged("IsClicked"); }
        }

        public string Notes
        {
            get { return notes; }
            set { notes = value; OnPropertyChanged("Notes"); }
        }

        /// <summary>
        /// Raises PropertyChanged even when the same list is assigned again, so the day's list is
        /// drawn anew.
        /// </summary>
        public List<Tasks> Tasks
        {
            get { return tasks; }
            set
            {
                tasks = value;
                OnPropertyChanged("Tasks");
                OnPropertyChanged("DayTasks");
            }
        }

        /// <summary>
        /// The studies of the day, one item for each TaskId with the number of its reviews on the day.
        /// </summary>
        public List<DayTask> DayTasks
        {
            get
            {
                if (tasks == null)
                    return new List<DayTask>();
                return tasks.GroupBy(t => t.TaskId).Select(g => new DayTask { Task = g.First(), Count = g.Count() }).ToList();
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
