/*
 * Groups every review in Handler.Tasks by TaskId into one GroupTask per study and binds that list
 * to the window. Edit and delete act on the selected groups. After each of them the whole list is
 * rebuilt from Handler.Tasks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Remember
{
    /// <summary>
    /// Lists every study, one row for each TaskId, to edit or delete.
    /// </summary>
    public partial class TasksForm : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private List<GroupTask> groupTasks;
        public List<GroupTask> GroupTasks
        {
            get { return groupTasks; }
            set
            {
                groupTasks = value;
                // Notifies the binding, so the ListView redraws with the rebuilt groups.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GroupTasks"));
            }
        }

        public TasksForm()
        {
            InitializeComponent();
            DataContext = this;
            RefreshTasks();
        }

        private void RefreshTasks()
        {
            // GroupBy keeps the order in which each TaskId first appears. Reviews with TaskIds 4,
            // 9, 4 give two rows, for 4 and then 9, and the row for 4 holds two reviews.
            GroupTasks = Handler.Tasks.GroupBy(t => t.TaskId).Select(g => new GroupTask { Tasks = g.ToList() }).ToList();
        }

        private List<GroupTask> SelectedGroups()
        {
            // The ListView's items are the bound GroupTask objects, so the cast holds while it
            // shows GroupTasks.
            return lvTasks.SelectedItems.Cast<GroupTask>().ToList();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            var selected = SelectedGroups();
            if (selected.Count == 0)
                return;
            // One selected study opens the single edit, several the bulk edit.
            AddTask addTask = new AddTask(null, selected.Select(g => g.Task).ToList());
            // ShowDialog returns only after the editor closes, so the refresh shows what it
            // changed.
            addTask.ShowDialog();
            RefreshTasks();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var selected = SelectedGroups();
            if (selected.Count == 0)
                return;
            MessageBoxResult result = MessageBox.Show("האם אתה בטוח שברצונך למחוק " + selected.Count + " לימודים", "הודעה", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // Each selected study is deleted by its TaskId, and the list is rebuilt once after
                // all the deletes.
                foreach (GroupTask g in selected)
                    Handler.DeleteTaskByTaskId(g.Task.TaskId);
                RefreshTasks();
            }
        }
    }
}
