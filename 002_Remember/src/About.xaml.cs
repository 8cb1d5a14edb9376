/*
 * Defines the about window, whose content comes from its XAML markup.
 */
using System.Windows;
namespace Remember
{
    /// <summary>
    ///  about window
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
