using System.Linq;
using System.Windows.Controls;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FreeDiskSpaceModule.ViewModels;

namespace ShredderUIWpf.FreeDiskSpaceModule.Views
{
    /// <summary>
    /// Interaction logic for FreeDiskSpaceExplorerView.xaml
    /// </summary>
    public partial class FreeDiskSpaceExplorerView : UserControl
    {
        private readonly FreeDiskSpaceExplorerViewModel _viewModel;

        /// <summary>
        /// Also hands itself to the view model, which shows and hides the file list through it.
        /// </summary>
        public FreeDiskSpaceExplorerView(FreeDiskSpaceExplorerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            _viewModel = viewModel;
            viewModel.view = this;
            lvFileInfos.ItemsSource = viewModel.fileInfos.ObservableCollection;
        }

        /// <summary>
        /// Lists the found files of the selected disk. The view model calls it with (null, null)
        /// when the disk it selects was already selected.
        /// </summary>
        public void DriveInfosTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.fileInfos.Clear();
            var disk = DriveInfosTreeView.SelectedItem as DiskInfo;
            if (disk == null)
            {
                return;
            }
            foreach (var files in _viewModel.QueueFreeDiskSpaceFilesInfos.Where(p => disk.Path.StartsWith(p.Key)))
            {
                foreach (var file in files.Value)
                {
                    _viewModel.fileInfos.Add(file);
                }
            }
        }
    }
}
