/*
 * Main calendar window: after its first render it becomes its own binding source, reads the
 * logged-on user and the category list from Handler, takes the current Hebrew month from Helper
 * and draws that month. Changing the month, the category selection or the name filter, and closing
 * any dialog that can change data, all end in RefreshCalendar. RefreshCalendar formats the month
 * label with a Hebrew-calendar culture and rebuilds the Calendar control from the selected
 * category Ids and the filter text. Task changes from check boxes and context menus go to Handler
 * first, and then the view is redrawn. LoadingUC is a user control that only runs its generated
 * initialization.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Remember.Data;
using System.Windows.Input;
using System.Globalization;
using LoggerWriter;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using Microsoft.Win32;

namespace Remember
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        private string userName;
        private List<Tasks> tasks;
        private List<Categories> categories;
        private List<Categories> selectedCats;
        /// <summary>
        /// Until mainWindow_ContentRendered sets a HebrewCalendar on it, this culture's
        /// DateTimeFormat uses the default calendar for he-IL, which is Gregorian.
        /// </summary>
        private CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike the properties below, this one raises no change notification, so bindings are not
        /// told when it changes; RefreshCalendar reads it directly.
        /// </summary>
        public DateTime CurrMonth { get; set; }

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UserName"));
            }
        }

        /// <summary>
        /// Each setter raises PropertyChanged only when the property is assigned, so bindings
        /// update when a whole new list is set, not when items are added to or removed from the
        /// current list.
        /// </summary>
        public List<Tasks> Tasks
        {
            get { return tasks; }
            set
            {
                tasks = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tasks"));
            }
        }

        public List<Categories> Categories
        {
            get { return categories; }
            set
            {
                categories = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Categories"));
            }
        }

        public List<Categories> SelectedCats
        {
            get { return selectedCats; }
            set
            {
                selectedCats = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedCats"));
            }
        }

        public MainWindow()
        {
            InitializeComponent();
        }
        private void mainWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // The window becomes its own DataContext before any property is set, so the
                // notifications below reach bindings that already point at this window.
                this.DataContext = this;
                this.UserName = Handler.LogonUser?.FullName;
                
                // The calendar has to be swapped before RefreshCalendar formats the month label
                // with "y", or the label would show a Gregorian month and year.
                jewishCulture.DateTimeFormat.Calendar = new HebrewCalendar();
                this.CurrMonth = Helper.GetCurrentHebrewDate();
                this.Categories = Handler.Categories;
                RefreshCalendar();
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and swallowed, which leaves the window open
                // but possibly empty.
                Logger.Write(ex);
            }
        }
        
        #region Events
        private void RefreshCalendar()
        {   
            this.MonthYearLabel.Content = this.CurrMonth.ToString("y", jewishCulture);
            // When categories are picked, their Ids become a list, for example selecting
            // categories with Ids 3 and 5 gives {3, 5}; with nothing picked, null is passed
            // instead of an empty list.
            this.Calendar.BuildCalendar(this.CurrMonth, (cbxCategory.SelectedItems.Count > 0) ? (from object c in (ObservableCollection<Object>)cbxCategory.SelectedItems
                                                                                                 select (c as Categories).Id).ToList() : null, txtSortName.Text);
        }

        private void MonthGoPrev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The previous-month and next-month handlers call the same Helper method and differ
            // only in the last argument, 1 here and -1 below.
            this.CurrMonth = Helper.GetCurrentHebrewDate(false, this.CurrMonth, 1);
            RefreshCalendar();
        }
        private void MonthGoNext_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.CurrMonth = Helper.GetCurrentHebrewDate(false, this.CurrMonth, -1);
            RefreshCalendar();
        }
        private void CheckBox_StateChanged(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            var task = checkbox.DataContext as Tasks;
            var id = task.Id;
            // The binding raises Checked as the rows are made: a box that already shows the stored
            // state is not saved or redrawn again.
            if (task.IsFinished == checkbox.IsChecked)
                return;

            Handler.SetTaskFinished(id, checkbox.IsChecked.Value);
            // Assigning the list back to itself runs the ClickedDay.Tasks setter again, so
            // anything tied to that setter sees the finished state that was just saved.
            this.Calendar.ClickedDay.Tasks = this.Calendar.ClickedDay.Tasks;
        }

        private void cbxCategory_ItemSelectionChanged(object sender, Xceed.Wpf.Toolkit.Primitives.ItemSelectionChangedEventArgs e)
        {
            RefreshCalendar();
        }
        private void txtSortName_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshCalendar();
        }

        #region ContextMenu
        private void EditTask_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            // A click on a submenu item starts deep in the tree, so the loop climbs to the
            // top-level MenuItem, whose Parent is the ContextMenu. If the top item is not inside a
            // ContextMenu, the handler does nothing.
            while (menu.Parent is MenuItem)
                menu = (MenuItem)menu.Parent;
            var context = menu.Parent as ContextMenu;
            if (context != null)
            {
                // The menu's PlacementTarget is expected to be the task's Border, and its
                // DataContext is the task the user right-clicked.
                var task = ((Border)context.PlacementTarget).DataContext as Tasks;
                var tw = new AddTask(this.Calendar.ClickedDay, new List<Tasks> { task });
                tw.ShowDialog();
                RefreshCalendar();
            }
        }
        private void MoveTask_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            while (menu.Parent is MenuItem)
                menu = (MenuItem)menu.Parent;
            var context = menu.Parent as ContextMenu;
            if (context != null)
            {
                var task = ((Border)context.PlacementTarget).DataContext as Tasks;
                var mtf = new MoveTask(task);
                // The task is moved only when the dialog returns true; false or null leave it
                // where it is.
                if (mtf.ShowDialog() == true)
                {
                    Handler.MoveTask(task.Id, mtf.DestDate);
                    RefreshCalendar();
                }
            }
        }
        private void DeleteTask_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            while (menu.Parent is MenuItem)
                menu = (MenuItem)menu.Parent;
            var context = menu.Parent as ContextMenu;
            if (context != null)
            {
                var task = ((Border)context.PlacementTarget).DataContext as Tasks;
                Handler.DeleteTaskById(task.Id);
                RefreshCalendar();
            }
        }
        private void DeleteAllTasks_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            while (menu.Parent is MenuItem)
                menu = (MenuItem)menu.Parent;
            var context = menu.Parent as ContextMenu;
            if (context != null)
            {
                var task = ((Border)context.PlacementTarget).DataContext as Tasks;
                // Unlike DeleteTask_Click, this passes the task's TaskId rather than its Id.
                Handler.DeleteTaskByTaskId(task.TaskId);
                RefreshCalendar();
            }
        }
        #endregion
        private void cbSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // This toggles the whole day. If every task is finished, all are set unfinished;
            // otherwise all are set finished. For example, with 2 of 3 tasks finished,
            // isAllfinished is false and all three are saved as finished. On an empty day All
            // returns true and the loop does nothing.
            bool isAllfinished = this.Calendar.ClickedDay.Tasks.All(t=>t.IsFinished);

            foreach (var t in this.Calendar.ClickedDay.Tasks)
            {
                Handler.SetTaskFinished(t.Id, !isAllfinished);
            }

            this.Calendar.ClickedDay.Tasks = this.Calendar.ClickedDay.Tasks;
        }

        private void BTask_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking anywhere on the task's Border flips the first CheckBox in its StackPanel,
            // so the whole row works as the toggle.
            var checkBox = ((sender as Border).Child as StackPanel).Children.OfType<CheckBox>().FirstOrDefault();
            checkBox.IsChecked = !checkBox.IsChecked;
        }
        private void AddTask_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Passing null instead of a task list opens AddTask for a new task on the clicked day,
            // unlike EditTask_Click, which passes the chosen task.
            var tw = new AddTask(this.Calendar.ClickedDay, null);
            tw.ShowDialog();
            RefreshCalendar();

        }
        private void MIAlg_Click(object sender, RoutedEventArgs e)
        {
            AlguritemsForm af = new AlguritemsForm();
            af.ShowDialog();
        }
        private void MICat_Click(object sender, RoutedEventArgs e)
        {
            var cf = new CategoriesForm();

            cf.ShowDialog();
            // The categories are read again after the dialog closes, and the setter notifies
            // bindings, so edits made in the dialog become visible before the calendar is redrawn.
            this.Categories = Handler.Categories;
            RefreshCalendar();
        }
        private void MITasks_Click(object sender, RoutedEventArgs e)
        {
            var tasksform = new TasksForm();
            tasksform.ShowDialog();
            RefreshCalendar();
        }
        private void MIAbout_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }
        private void MIDisconnect_Click(object sender, RoutedEventArgs e)
        {
            // The logged-on user is cleared and the login form is shown before this window closes,
            // so the next user signs in from a fresh LoginForm.
            Remember.Handler.LogonUser = null;
            LoginForm lf = new LoginForm();
            lf.Show();
            this.Close();
        }
        private void MISettings_Click(object sender, RoutedEventArgs e)
        {
            var sf = new SettingsForm();
            sf.ShowDialog();
            RefreshCalendar();
        }
        private void MIPrint_Click(object sender, RoutedEventArgs e)
        {
            var dv = new DocumentViewer();
            dv.Owner = this;
            dv.ShowDialog();
        }
        #endregion
    }// Window Class

    namespace UC
    { 
        public partial class LoadingUC : UserControl
        {
            public LoadingUC()
            {
                InitializeComponent();
            }
        }
    }// Namespace UC


}// Namespace Remember
