/*
 * Checks the three fields of the form. Only when every check passes does it hand a new user to
 * Handler.AddUser and close the window. Otherwise it shows the message of the first failed check
 * and stays open.
 */
using Remember.Data;
using System.Linq;
using System.Windows;

namespace Remember
{
    /// <summary>
    /// Adds a user to the main database.
    /// </summary>
    public partial class AddUserForm : Window
    {
        public AddUserForm()
        {
            InitializeComponent();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // ValidateUser returns an empty string when nothing failed, and otherwise the message
            // of the first check that failed.
            string errors = ValidateUser();
            if (string.IsNullOrEmpty(errors))
            {
                Handler.AddUser(new Users() { FullName = txtFullName.Text, UserName = txtUserName.Text, Password = txtPassword.Password });
                this.Close();
            }
            else
                MessageBox.Show(errors);
        }

        private string ValidateUser()
        {
            const string base_str = " נתונים שגויים! ";
            // Each field needs at least three characters, so a two-character entry such as "ab" is
            // refused.
            if (txtFullName.Text.Length < 3)
                return base_str + "נא להכניס שם מלא ארוך מ2 תווים ";
            if (txtUserName.Text.Length < 3)
                return base_str + "נא להכניס שם משתמש ארוך מ2 תווים ";
            if (txtPassword.Password.Length < 3)
                return base_str + "נא להכניס סיסמה ארוכה מ2 תווים ";
            // Both names are lowered before comparing, so "Dan" is refused when "dan" is already
            // stored.
            if (Handler.Users.Any(u => u.UserName.ToLower() == txtUserName.Text.ToLower()))
                return base_str + "שם המשתמש כבר קיים";

            return string.Empty;
        }
    }
}
