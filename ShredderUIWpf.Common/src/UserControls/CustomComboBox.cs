using System.Windows.Controls;

namespace ShredderUIWpf.Common.UserControls
{
    /// <summary>
    /// The combo box of the modules' toolbars; the theme dictionary styles it.
    /// </summary>
    public class CustomComboBox : ComboBox
    {
    }
}
