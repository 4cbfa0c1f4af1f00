/*
 * Code-behind that only loads the check box's XAML through InitializeComponent and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ricciolo.Controls.TreeListView.Utils;

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// Interaction logic for SmartCheckBox.xaml
    /// </summary>
    public partial class SmartCheckBox
    {
        public SmartCheckBox()
        {
            InitializeComponent();
        }
    }
}
