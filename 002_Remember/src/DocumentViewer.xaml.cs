/*
 * When the window opens it asks for a printer, presets the date pickers to the current
 * Sunday-to-Saturday week, and rebuilds a one-page right-to-left printable week view whenever the
 * selected dates form a valid range. Each day becomes a grid column with a Hebrew date header, a
 * separator line and a bordered list of that day's tasks from Handler.Tasks. The printer's
 * printable area, kept in pd, sets the page size, so the dialog must run before any page is built.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Remember.Data;

namespace Remember
{
    /// <summary>
    /// Interaction logic for DocumentViewer.xaml
    /// </summary>
    public partial class DocumentViewer : Window
    {
        public PrintDialog pd { get; set; }
        public DocumentViewer()
        {
            InitializeComponent();
            pd = new System.Windows.Controls.PrintDialog();
            bool? result = pd.ShowDialog();
            // If the print dialog is not accepted, the date pickers are left empty and no week is
            // preselected.
            if (result != true)
                return;

            // Sunday is DayOfWeek 0, so on a Wednesday (3) the from date is today minus 3 days
            // (Sunday) and the to date is today plus 3 days (Saturday).
            dpFromDate.SelectedDate = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            dpToDate.SelectedDate = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek + 6);
        }

        public System.Windows.Documents.IDocumentPaginatorSource Document
        {
            get { return _viewer.Document; }
            set { _viewer.Document = value; }
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dpFromDate.SelectedDate.HasValue && dpToDate.SelectedDate.HasValue)
            {
                // The range must be ordered and span at most 7 calendar days counting both ends:
                // Sunday to Saturday gives Days 6 and passes, while Sunday to the next Sunday
                // gives 7 and is rejected.
                if (dpFromDate.SelectedDate.Value > dpToDate.SelectedDate.Value)
                {
                    MessageBox.Show("תאריך היעד קטן מתאריך המוצא", "שגיאה", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else if ((dpToDate.SelectedDate.Value - dpFromDate.SelectedDate.Value).Days > 6)
                {
                    MessageBox.Show("לא ניתן לבחור טווח גדול משבוע", "שגיאה", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                 FixedDocument document = new FixedDocument();
                // The page is sized to the printable area the chosen printer reports, so the
                // layout fits what will print.
                document.DocumentPaginator.PageSize = new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight);


                FixedPage page = new FixedPage { FlowDirection = FlowDirection.RightToLeft };
                page.Width = document.DocumentPaginator.PageSize.Width;
                page.Height = document.DocumentPaginator.PageSize.Height;


                DateTime fromDate = dpFromDate.SelectedDate.Value;
                DateTime toDate = dpToDate.SelectedDate.Value;

                Grid mainGrid = new Grid { Width = page.Width, FlowDirection = FlowDirection.RightToLeft, HorizontalAlignment = HorizontalAlignment.Stretch };
                mainGrid.RowDefinitions.Add(new RowDefinition());
                mainGrid.RowDefinitions.Add(new RowDefinition());
                mainGrid.RowDefinitions.Add(new RowDefinition());

                // The loop runs inclusively, adding one column per day: a Days difference of 6
                // yields 7 columns, indexed 0 to 6.
                for (int i = 0; i <= (toDate - fromDate).Days; i++)
                {
                    mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    DateTime curDate = fromDate.AddDays(i);
                    Label dayH = new Label { Content = Helper.GetHebrewJewishDateString(curDate, true, true, false, true) };
                    Separator line = new Separator { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };
                    mainGrid.Children.Add(dayH);
                    mainGrid.Children.Add(line);
                    Grid.SetColumn(dayH, i);
                    Grid.SetColumn(line, i);
                    Grid.SetRow(line, 1);


                    // Only the date part is compared, so tasks at any time of that day are listed.
                    var tasksOfDay = Handler.Tasks.Where(t => t.Date.Date == curDate.Date);
                    // Each day gets an equal share of the page width: 7 days on a width of 700
                    // gives 100 per column.
                    Border dayBorder = new Border { Width = page.Width / ((toDate - fromDate).Days + 1), BorderBrush = Brushes.Black, Margin = new Thickness(0), BorderThickness = new Thickness(1, 0, 0, 0), HorizontalAlignment = HorizontalAlignment.Stretch };
                    StackPanel tasksPanel = new StackPanel { Orientation = Orientation.Vertical };
                    dayBorder.Child = tasksPanel;
                    foreach (Remember.Data.Tasks task in tasksOfDay)
                    {
                        DockPanel taskPanel = new DockPanel { LastChildFill = true, MinHeight = 15, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                        // The check box is set to left-to-right so that it is not mirrored inside
                        // the right-to-left page.
                        CheckBox cb = new CheckBox { IsChecked = task.IsFinished, FlowDirection = FlowDirection.LeftToRight, Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
                        TextBlock tb = new TextBlock { Width = Double.NaN, Text = task.Text, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };
                        taskPanel.Children.Add(cb);
                        taskPanel.Children.Add(tb);

                        tasksPanel.Children.Add(taskPanel);

                    }
                    mainGrid.Children.Add(dayBorder);
                    Grid.SetColumn(dayBorder, i);
                    Grid.SetRow(dayBorder, 2);
                }

                page.Children.Add(mainGrid);
                PageContent content = new PageContent { FlowDirection = FlowDirection.RightToLeft };
                ((System.Windows.Markup.IAddChild)content).AddChild(page);
                document.Pages.Add(content);

                // Setting Document replaces what the viewer shows, so each valid date change
                // rebuilds the whole page.
                Document = document;
            }
        }
    }
}
