// Stand-in for the event arguments of the Xceed WPF toolkit, which is not served here.
using System;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// Raised when an item of a <see cref="CheckComboBox"/> is checked or cleared.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs
    {
    }
}
