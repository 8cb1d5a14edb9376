/*
 * Logs a user in against the shared users database, then switches the data layer to that user's
 * own database file and opens the main window. The context must be reset before each switch so
 * Handler rebuilds it for the new source.
 */
using System.Linq;
using System.Windows;

namespace Remember
{
    /// <summary>
    /// Interaction logic for LoginForm.xaml
    /// </summary>
    public partial class LoginForm : Window
    {
        public LoginForm()
        {
            InitializeComponent();
            // Drops any context left from an earlier session before pointing at the users
            // database.
            Handler.ResetContext();
            DBInitializer.ChangeDBSource(@"Data\RemDB.sqlite");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (Handler.Users.Any(u => u.UserName == txtUserName.Text && Helper.VerifyPassword(txtPassword.Password, u.Password)))
            {
                // Reads Users again to take the matching user; each read is a new query.
                Handler.LogonUser = Handler.Users.First(u => u.UserName == txtUserName.Text && Helper.VerifyPassword(txtPassword.Password, u.Password));
                // A user added before passwords were hashed has it stored hashed from now on.
                if (Handler.LogonUser.Password == txtPassword.Password)
                    Handler.UpdateUserPassword(Handler.LogonUser.Id, txtPassword.Password);
                // The password update above has to run first, while the context still points at
                // the users database. Only then is the context dropped and the user's file opened,
                // e.g. Data\abc.sqlite for user name abc.
                Handler.ResetContext();
                DBInitializer.Initialize(@"Data\"+txtUserName.Text +".sqlite");
                MainWindow w = new MainWindow();                
                w.Show();
                Close();
            }
            else
            {
                MessageBox.Show("שם המתשמש או הסיסמה שגויים", "שגיאה", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The login window is hidden while the add-user dialog is open and shown again once it
            // closes.
            this.Hide();
            AddUserForm a = new AddUserForm();
            a.ShowDialog();
            this.Show();
        }
    }
}
