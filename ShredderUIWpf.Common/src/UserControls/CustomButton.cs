using System.Windows.Controls;

namespace ShredderUIWpf.Common.UserControls
{
    /// <summary>
    /// The button of the modules' toolbars; the theme dictionary styles it.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
