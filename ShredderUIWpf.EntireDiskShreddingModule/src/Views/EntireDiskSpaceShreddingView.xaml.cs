/*
 * Code-behind for the shredding progress panel: it makes the injected view model its DataContext
 * and gives that view model a reference back through View.
 */
using System.Windows.Controls;
using ShredderUIWpf.EntireDiskShreddingModule.ViewModels;

namespace ShredderUIWpf.EntireDiskShreddingModule.Views
{
    /// <summary>
    /// Interaction logic for EntireDiskSpaceShreddingView.xaml
    /// </summary>
    public partial class EntireDiskSpaceShreddingView : UserControl
    {
        public EntireDiskSpaceShreddingView(EntireDiskSpaceShreddingViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.View = this;
        }
    }
}
