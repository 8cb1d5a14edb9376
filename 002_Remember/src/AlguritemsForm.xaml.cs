/*
 * Shows Handler.Alguritems through data binding to this window. After each add or delete it
 * assigns the list again, so the binding sees it anew. Deleting needs a selected scheme and a Yes
 * answer to the question.
 */
using Remember.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Remember
{
    /// <summary>
    /// Lists the repetition schemes, to add or delete.
    /// </summary>
    public partial class AlguritemsForm : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private List<Alguritems> alguritems;
        public List<Alguritems> Alguritems
        {
            get { return alguritems; }
            set
            {
                alguritems = value;
                // This event is what makes the bound list redraw each time RefreshAlguritems
                // assigns a list.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Alguritems"));
            }
        }

        /// <summary>
        /// Written by the ListView's SelectedItem binding; null when nothing is selected.
        /// </summary>
        public Alguritems SelectedAlguritem { get; set; }

        public AlguritemsForm()
        {
            InitializeComponent();
            // The window is its own DataContext, so the XAML bindings reach Alguritems and
            // SelectedAlguritem.
            DataContext = this;
            RefreshAlguritems();
        }

        private void RefreshAlguritems()
        {
            Alguritems = Handler.Alguritems;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddAlguritem addAlguritem = new AddAlguritem();
            // ShowDialog blocks until the add dialog closes, so the refresh below reads the list
            // after any scheme it stored.
            addAlguritem.ShowDialog();
            RefreshAlguritems();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedAlguritem != null)
            {
                // With no selection the click does nothing, and the question names the selected
                // scheme.
                MessageBoxResult result = MessageBox.Show("האם אתה בטוח שברצונך למחוק אלגוריתם " + SelectedAlguritem.Name, "הודעה", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Handler.DeleteAlguritem(SelectedAlguritem.Id);
                    RefreshAlguritems();
                }
            }
        }
    }
}
