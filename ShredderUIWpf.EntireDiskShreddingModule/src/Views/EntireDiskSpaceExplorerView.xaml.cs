/*
 * Code-behind for the disk explorer panel: the container injects the view model, which becomes the
 * DataContext that the XAML binds to.
 */
using System.Windows.Controls;
using ShredderUIWpf.EntireDiskShreddingModule.ViewModels;

namespace ShredderUIWpf.EntireDiskShreddingModule.Views
{
    /// <summary>
    /// Interaction logic for EntireDiskSpaceExplorerView.xaml
    /// </summary>
    public partial class EntireDiskSpaceExplorerView : UserControl
    {
        public EntireDiskSpaceExplorerView(EntireDiskSpaceExplorerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
