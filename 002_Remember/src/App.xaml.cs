using System.Windows;

namespace Remember
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Prepares the main database, which LoginForm reads the users from, before the login
        /// window opens.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            DBInitializer.Initialize();
            base.OnStartup(e);
        }
    }
}
