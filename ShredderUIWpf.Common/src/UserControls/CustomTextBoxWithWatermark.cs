using System.Windows.Controls;

namespace ShredderUIWpf.Common.UserControls
{
    /// <summary>
    /// The text box of the modules' toolbars; its ToolTip tells what it shows.
    /// </summary>
    public class CustomTextBoxWithWatermark : TextBox
    {
    }
}
