using Remember.Data;
using Remember.General;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Remember
{
    /// <summary>
    /// Interaction logic for AddCategory.xaml
    /// </summary>
    public partial class AddCategory : Window
    {
        /// <summary>
        /// Null means the window adds a new category; the editing constructor sets it. Both the
        /// save branch and the duplicate-name check depend on this.
        /// </summary>
        public Categories Category { get; set; }
        CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");

        public AddCategory()
        {
            InitializeComponent();
            DataContext = this;
            // A new category starts with a random colour. It must be a SolidColorBrush because the
            // colour click handler casts Background to one.
            spColor.Background = new SolidColorBrush(RandomColorGenerator.ConvertColorType(RandomColorGenerator.RandomColor()));
        }

        public AddCategory(Remember.Data.Categories category)
        {
            InitializeComponent();
            DataContext = this;
            Category = category;
            btnAdd.Content = "ערוך";

            BrushConverter bc = new BrushConverter();

            txtName.Text = category.Name;      
            // The stored colour is whatever Brush.ToString produced when it was saved, an ARGB hex
            // string such as "#FF3A7BC0". BrushConverter parses that format back into a
            // SolidColorBrush.
            spColor.Background = (Brush)bc.ConvertFrom(category.Color);
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written until validation passes. On error the window stays open with the
            // user's input intact.
            string erros = ValidateCat();
            if (string.IsNullOrEmpty(erros))
            {
                // Both branches store the colour as Brush.ToString(), so the edit constructor can
                // parse it back with BrushConverter.
                if (Category == null)
                    Handler.AddCategory(new Categories() { Name = txtName.Text, Color = spColor.Background.ToString() });
                else
                    Handler.UpdateCategory(Category.Id, txtName.Text, spColor.Background.ToString());

                // The window closes only after a successful add or update.
                this.Close();
            }
            else
                MessageBox.Show(erros);
        }

        private string ValidateCat()
        {
            const string base_str = " נתונים שגויים! ";
            // Names shorter than 3 characters are rejected: "ab" fails and "abc" passes.
            if (txtName.Text.Length < 3)
                return base_str + "נא להכניס שם ארוך מ2 תווים ";
            // The duplicate check runs only when adding. It compares with culture-sensitive
            // ToLower, so "Work" and "work" clash. When editing, a rename is not checked against
            // other names.
            if (Category == null && Handler.Categories.Any(c => c.Name.ToLower() == txtName.Text.ToLower()))
                return base_str + "שם הקטגוריה כבר קיים";

            return string.Empty;
        }

        private void spColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.ColorDialog dig = new System.Windows.Forms.ColorDialog();
            // The cast holds because every path that sets spColor.Background uses a
            // SolidColorBrush.
            System.Windows.Media.Color c = ((SolidColorBrush)spColor.Background).Color;
            // ColorDialog is a Windows Forms dialog that works with System.Drawing.Color, so the
            // channels are copied across one by one.
            dig.Color = System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
            if (dig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Cancelling the dialog leaves the current colour unchanged.
                spColor.Background = new SolidColorBrush(Color.FromArgb(dig.Color.A, dig.Color.R, dig.Color.G, dig.Color.B));
            }
        }

    }

    /// <summary>
    /// Gets the specified boolean value and converts it to a yes/no text.
    /// </summary>
    public class BoolConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a bool.
            bool val = (bool)value;
            if (val) return "כן";
            return "לא";
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the specified value and checks whether it is not null.
    /// </summary>
    public class IsNotNullConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-null value gives true, including an empty string or 0.
            return value != null;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Check the specified numeric value and converts it to <see cref="System.Windows.Visibility"/>.
    /// </summary>
    public class AnyTaskConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 turns null into 0, so a null count hides the element. A non-numeric
            // string throws instead.
            int val = System.Convert.ToInt32(value);
            // Hidden keeps the element's layout space, unlike Collapsed.
            return val > 0 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the specified list of <see cref="Remember.Data.Tasks"/> and removes the finished tasks
    /// when the setting says not to show them.
    /// </summary>
    public class ShowFinishTaskConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool showFinished = true;
            // TryParse sets showFinished to false when parsing fails, overwriting the initial
            // true. That is why the success flag is checked too.
            bool isSecces = bool.TryParse(Handler.GetSetting("ShowFinishTask"), out showFinished);
            List<Remember.Data.Tasks> temp = value as List<Remember.Data.Tasks>;
            // Finished tasks are removed only when the setting parses as false. "False" hides
            // them; a missing or unparsable value such as "abc" shows every task. This builds a
            // new list and leaves the bound one untouched. Anything that is not a List<Tasks>
            // becomes null here and throws.
            return temp.Where(t => !(isSecces && !showFinished) || !t.IsFinished).ToList();
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Check the specified numeric value and converts it to string.
    /// </summary>
    public class TaskCountConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int val = System.Convert.ToInt32(value);
            // -1 is the only value shown as the no-limit text. 0 and other negatives are shown as
            // plain numbers.
            return val == -1 ? "ללא גבול" : val.ToString();
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">
        /// The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
