// Stand-in for the CheckComboBox of the Xceed WPF toolkit, which is not served here. It holds only
// what Remember calls: ItemsSource, DisplayMemberPath, SelectedItems and ItemSelectionChanged.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.Primitives;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A drop-down list whose items each carry a check box. Checking an item adds it to
    /// SelectedItems, clearing it removes it, and both raise ItemSelectionChanged.
    /// </summary>
    public class CheckComboBox : ItemsControl
    {
        private const string TEMPLATE =
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='ItemsControl'>" +
            "  <Grid>" +
            "    <ToggleButton Name='PART_Toggle' HorizontalContentAlignment='Stretch'>" +
            "      <TextBlock Name='PART_Text' TextTrimming='CharacterEllipsis' />" +
            "    </ToggleButton>" +
            "    <Popup IsOpen='{Binding IsChecked, ElementName=PART_Toggle}' StaysOpen='False' Placement='Bottom'>" +
            "      <Border Background='White' BorderBrush='Gray' BorderThickness='1' MinWidth='{Binding ActualWidth, ElementName=PART_Toggle}'>" +
            "        <ScrollViewer MaxHeight='250' VerticalScrollBarVisibility='Auto'>" +
            "          <ItemsPresenter Margin='2' />" +
            "        </ScrollViewer>" +
            "      </Border>" +
            "    </Popup>" +
            "  </Grid>" +
            "</ControlTemplate>";

        private TextBlock selectionText;

        public CheckComboBox()
        {
            SelectedItems = new ObservableCollection<object>();
            Template = (ControlTemplate)XamlReader.Parse(TEMPLATE);
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Item_Click));
        }

        /// <summary>
        /// The checked items.
        /// </summary>
        public IList SelectedItems { get; private set; }

        public event EventHandler<ItemSelectionChangedEventArgs> ItemSelectionChanged;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            selectionText = GetTemplateChild("PART_Text") as TextBlock;
            ShowSelection();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CheckBox { Margin = new Thickness(2) };
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CheckBox;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base shows the item in the check box through DisplayMemberPath.
            base.PrepareContainerForItemOverride(element, item);
            ((CheckBox)element).IsChecked = SelectedItems.Contains(item);
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            var check = e.OriginalSource as CheckBox;
            if (check == null)
                return;
            object item = ItemContainerGenerator.ItemFromContainer(check);
            if (item == DependencyProperty.UnsetValue)
                return;

            if (check.IsChecked == true)
                SelectedItems.Add(item);
            else
                SelectedItems.Remove(item);
            ShowSelection();
            ItemSelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
        }

        /// <summary>
        /// Shows the checked items in the closed box, separated by commas.
        /// </summary>
        private void ShowSelection()
        {
            if (selectionText == null)
                return;
            selectionText.Text = string.Join(", ", SelectedItems.Cast<object>().Select(DisplayText));
        }

        private string DisplayText(object item)
        {
            if (string.IsNullOrEmpty(DisplayMemberPath))
                return Convert.ToString(item);
            return Convert.ToString(item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item));
        }
    }
}
