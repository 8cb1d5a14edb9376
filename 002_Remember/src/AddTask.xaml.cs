/*
 * A dialog that either adds a new task on a chosen day or edits existing tasks, with the mode
 * chosen by the constructor arguments. The constructor fixes TasksToUpdate and TaskToUpdate once,
 * and both the control setup and btnAdd_Click branch on them: no list means add, exactly one task
 * means single edit, and two or more means bulk edit. On a click, input is validated, the matching
 * Handler calls run, and the window closes only if validation passed.
 */
using Remember.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Remember
{
    /// <summary>
    /// Interaction logic for AddTask.xaml
    /// </summary>
    public partial class AddTask : Window
    {
        /// <summary>
        /// Taken from Handler in the constructor and used both as combo box sources and to look up
        /// selection indexes in single-edit mode.
        /// </summary>
        public List<Alguritems> Alguritems { get; set; }
        public List<Categories> Categories { get; set; }
        public Day Day { get; set; }
        public Tasks TaskToUpdate { get; set; }
        public List<Tasks> TasksToUpdate { get; set; }
        /// <summary>
        /// The calendar is swapped to HebrewCalendar in the constructor, which must happen before
        /// lblDate is formatted with this culture.
        /// </summary>
        CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");

        /// <summary>
        /// Constructor for Add/update task
        /// </summary>
        /// <param name="day">
        /// Add: Selected date
        /// Update: null</param>
        /// <param name="tasksToUpdate">
        /// Add: null
        /// Update: List of selectd tasks</param>
        public AddTask(Day day, List<Tasks> tasksToUpdate = null)
        {
            InitializeComponent();
            this.DataContext = this;
            TasksToUpdate = tasksToUpdate;
            // A single-element list is treated as a single edit. Longer lists leave TaskToUpdate
            // null, so bulk mode is detected by Count > 1 everywhere below.
            TaskToUpdate = (TasksToUpdate != null && TasksToUpdate.Count == 1) ? TasksToUpdate.First() : null;
            // A single edit shows the task's own date and ignores the day argument. Add and bulk
            // modes keep the passed day, which may be null.
            this.Day = TaskToUpdate != null ? new Remember.Day() { Date = TaskToUpdate.Date } : day;
            jewishCulture.DateTimeFormat.Calendar = new System.Globalization.HebrewCalendar();
            Alguritems = Handler.Alguritems;
            Categories = Handler.Categories;
            // This runs for add and single edit but not bulk edit. It preselects the first
            // algorithm and category, and single edit then overrides both below.
            if (TaskToUpdate != null || TasksToUpdate == null)
            {
                cbxAlg.SelectedIndex = 0;
                cbxCat.SelectedIndex = 0;
                lblDate.Content = this.Day != null ? this.Day.Date.ToString("d MMM y", jewishCulture) : string.Empty;
            }
            if (TaskToUpdate != null)
            {
                btnAdd.Content = "ערוך";
                Title = "עריכת לימוד";
                txtComment.Text = TaskToUpdate.Comment;
                txtText.Text = TaskToUpdate.Text;
                // If no category matches, FirstOrDefault yields null and IndexOf returns -1, which
                // leaves the combo box with no selection.
                cbxCat.SelectedIndex = Categories.IndexOf(Categories.FirstOrDefault(c => c.Id == TaskToUpdate.CategoryId));
                cbxAlg.SelectedIndex = Alguritems.IndexOf(Alguritems.FirstOrDefault(c => c.Name == TaskToUpdate.Alguritem));

            }
            else if (TasksToUpdate != null && TasksToUpdate.Count > 1)
            {
                btnAdd.Content = "ערוך";
                Title = String.Format("עריכת {0} לימודים שנבחרו", TasksToUpdate.Count);
                // Bulk edit never changes task text, because each task's own Text is passed back
                // to UpdateTask.
                txtText.IsEnabled = false;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string result = ValidateTask();
            if (string.IsNullOrEmpty(result))
            {
                Alguritems sel = cbxAlg.SelectedItem as Alguritems;
                Categories selCat = cbxCat.SelectedItem as Categories;
                //Update tasks
                if (TasksToUpdate != null && TasksToUpdate.Count > 1)
                {
                    foreach (Tasks t in TasksToUpdate)
                    {
                        // The algorithm changes only when the combo box has text that differs from
                        // the task's current algorithm name, so unchanged tasks are not touched.
                        if (!string.IsNullOrEmpty(cbxAlg.Text) && t.Alguritem != cbxAlg.Text)
                            Handler.ChangeTaskAlguritem(t.TaskId, sel.Id);
                        // Category and comment are written for every task. If no category item is
                        // selected, the task keeps its existing category.
                        if (!string.IsNullOrEmpty(cbxCat.Text))
                            Handler.UpdateTask(t.TaskId, t.Text, selCat != null ? selCat.Id : t.CategoryId, txtComment.Text);
                    }
                }
                //Add tast
                else if (TaskToUpdate == null)
                {
                    Handler.AddTasks(sel, selCat, txtText.Text, this.Day.Date, txtComment.Text);
                }
                //Update single task
                else
                {
                    // Unlike bulk edit, a single edit passes null as the category when none is
                    // selected instead of keeping the old one.
                    Handler.UpdateTask(TaskToUpdate.TaskId, txtText.Text, selCat != null ? selCat.Id : (int?)null, txtComment.Text);
                    if (!String.IsNullOrEmpty(cbxAlg.Text) && TaskToUpdate.Alguritem != cbxAlg.Text)
                    {
                        Handler.ChangeTaskAlguritem(TaskToUpdate.TaskId, sel.Id);
                    }
                }
                // On success the dialog closes. On a validation failure the message is shown and
                // the window stays open for correction.
                Close();
            }
            else
                MessageBox.Show(result);
        }

        /// <summary>
        /// Returns an empty string when valid, otherwise a message. Bulk edit skips every check.
        /// Add and single edit require text of 3 to 60 characters and a selected algorithm; for
        /// example, "ab" has length 2 and fails the first check.
        /// </summary>
        private string ValidateTask()
        {
            if(TasksToUpdate == null || TasksToUpdate.Count <= 1)
            {
                string title = " נתונים שגויים! ";
                if (txtText.Text.Length < 3)
                    return title + "נא להכניס שם ארוך מ2 תווים ";
                else if (txtText.Text.Length > 60)
                    return title + "לא ניתן להכניס שם ארוך מ60 תווים";
                else if(cbxAlg.SelectedItem == null)
                    return title + "נא לבחור אלגוריטם";

            }
            return string.Empty;
        }
    }
}
