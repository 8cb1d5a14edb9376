/*
 * A dialog for the ShowFinishTask setting. It shows the stored value, or true when no such key
 * exists. Saving updates an existing key or adds a new Settings entry, then closes the window.
 */
using Remember.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Remember
{
    /// <summary>
    /// Interaction logic for SettingsForm.xaml
    /// </summary>
    public partial class SettingsForm : Window
    {
        public SettingsForm()
        {
            InitializeComponent();
            var settings = Handler.Settings;
            cbShowFinishTask.IsChecked = settings.Any(s => s.Key == "ShowFinishTask") ? Convert.ToBoolean(settings.FirstOrDefault(s => s.Key == "ShowFinishTask").Value) : true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AddValue("ShowFinishTask", cbShowFinishTask.IsChecked.Value.ToString());
            this.Close();
        }

        private void AddValue(string key, string value)
        {
            if (Handler.Settings.Any(s => s.Key == key))
                Handler.UpdateSetting(key, value);
            else
                Handler.AddSetting(new Settings() { Key = key, Value = value });
        }
    }
}
