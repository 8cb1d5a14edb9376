/*
 * A dialog for moving a task by a number of days. Each edit of the day count recomputes DestDate
 * from the task's date and shows it in Hebrew-calendar form. The button sets DialogResult to true,
 * after which the caller reads DestDate.
 */
using Remember.Data;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Remember
{
    /// <summary>
    /// Interaction logic for MoveTask.xaml
    /// </summary>
    public partial class MoveTask : Window
    {
        public Tasks Task { get; set; }
        public DateTime DestDate { get; set; }
        CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");
        public MoveTask(Tasks task)
        {
            InitializeComponent();
            Task = task;
            jewishCulture.DateTimeFormat.Calendar = new System.Globalization.HebrewCalendar();
            lblName.Content = "שם החזרה: " + task.Text;
            lblCurDate.Content = "תאריך נוכחי: " + task.Date.ToString("d MMM y", jewishCulture);
            // Starting at "1" gives an initial target of one day later. Text that is not an
            // integer leaves DestDate and its label at their last valid values, and negative
            // values move the task earlier.
            txtMoveDays.Text = "1";
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            int days = 0;
            if (int.TryParse(txtMoveDays.Text, out days))
            {
                DestDate = Task.Date.AddDays(days);
                lblResDate.Content = "תאריך יעד: " + DestDate.ToString("d MMM y", jewishCulture);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
