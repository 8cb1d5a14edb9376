/*
 * Collects a name, a numeric pattern, an explanation and a flag. On Add, valid input goes to
 * Handler.AddAlguritem as a new Alguritems and the window closes; otherwise the error appears in a
 * message box.
 */
using Remember.Data;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Remember
{
    public partial class AddAlguritem : Window
    {
        CultureInfo jewishCulture = CultureInfo.CreateSpecificCulture("he-IL");
        public AddAlguritem()
        {
         
            InitializeComponent();
            this.DataContext = this;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var error = ValidateAlg();
            if (string.IsNullOrEmpty(error))
            {
                Handler.AddAlguritem(new Alguritems { Name = txtName.Text, Pattern = txtPattern.Text, Explain = txtExplain.Text, Infinate = cbInfinate.IsChecked.Value });
                this.Close();
            }
            else
            {
                System.Windows.MessageBox.Show(error); 
            }
        }

        /// <summary>
        /// An empty result means the input is valid. The name needs at least 3 characters, and each
        /// comma-separated piece of the pattern must parse as an int, so "1,22" passes but "1,,2"
        /// fails on its empty piece.
        /// </summary>
        private string ValidateAlg()
        {
            string s = " נתונים שגויים! נא להכניס ";
            if (txtName.Text.Length < 3)
                return s + "שם ארוך מ2 תווים ";
            var sp = txtPattern.Text.Split(',');

            foreach (var item in sp)
            {
                int r;
                if (!int.TryParse(item, out r))
                {
                    return s + "מתכונת באופן הזה 1,22,333,444 שבין כל מספר יש פסיק";
                }
            }
            return string.Empty;
        }

    }
}
