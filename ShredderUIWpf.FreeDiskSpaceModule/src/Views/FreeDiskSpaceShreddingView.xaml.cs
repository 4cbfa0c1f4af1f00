using System.Windows.Controls;
using ShredderUIWpf.FreeDiskSpaceModule.ViewModels;

namespace ShredderUIWpf.FreeDiskSpaceModule.Views
{
    /// <summary>
    /// Interaction logic for FreeDiskSpaceShreddingView.xaml
    /// </summary>
    public partial class FreeDiskSpaceShreddingView : UserControl
    {
        /// <summary>
        /// Also hands itself to the view model, which reads the sorted disk order from it.
        /// </summary>
        public FreeDiskSpaceShreddingView(FreeDiskSpaceShreddingViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.View = this;
        }
    }
}
