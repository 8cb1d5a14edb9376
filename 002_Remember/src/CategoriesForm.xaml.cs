/*
 * Lists categories and lets the user add, edit or delete them. The window is its own DataContext,
 * so the XAML reads Categories and writes SelectedCategory through bindings. Each action opens a
 * dialog or asks for confirmation, then reloads Categories from Handler.Categories. The setter
 * raises PropertyChanged so the bound view redraws.
 */
using Remember.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;

namespace Remember
{
    /// <summary>
    ///  categories window
    /// </summary>
    public partial class CategoriesForm : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public List<Categories> _categories { get; set; }
        public List<Categories> Categories
        {
            get { return _categories; }
            // Raising the notification on each assignment is what lets RefreshCategories update
            // the view; writing _categories directly would skip it.
            set
            {
                _categories= value;
                if (PropertyChanged != null)
                    // INotifyPropertyChanged interfacge
                    PropertyChanged(this, new PropertyChangedEventArgs("Categories"));
            }
        }

        /// <summary>
        /// Filled by the view's selection binding; stays null until something is selected.
        /// </summary>
        public Categories SelectedCategory { get; set; }
        /// <summary>
        /// main categoies window
        /// </summary>
        public CategoriesForm()
        {
            InitializeComponent();
            // for bilding 
            DataContext = this;
            //refresh categories
            RefreshCategories();
        }
        private void RefreshCategories()
        {
            //refresh
            Categories = Handler.Categories;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            AddCategory addCategory = new AddCategory();
            // ShowDialog blocks until the dialog closes, so the reload below sees its changes.
            addCategory.ShowDialog();   
            RefreshCategories();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCategory != null)
            {
                AddCategory addCategory = new AddCategory(SelectedCategory);
                addCategory.ShowDialog();
                RefreshCategories();
            }

        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Also checks that the category is still in Handler's list, so a stale selection is
            // not deleted.
            if(SelectedCategory!=null && Handler.Categories.Any(a=>a.Id==SelectedCategory.Id))
            {
                MessageBoxResult result=MessageBox.Show("האם אתה בטוח שברצונך למחוק קטגוריה "+SelectedCategory.Name,"הודעה",MessageBoxButton.YesNo,MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Handler.DeleteCategory(SelectedCategory.Id);
                    RefreshCategories();
                }
            }
        }
    }
}
