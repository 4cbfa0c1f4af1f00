/*
 * Search panel whose view model comes in through the constructor and becomes its DataContext for
 * the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;
using ShredderUIWpf.SearchFilesModule.ViewModels;

namespace ShredderUIWpf.SearchFilesModule.Views
{
    public partial class SearchFilesView : UserControl
    {
        public SearchFilesView(SearchFilesViewModel searchFilesViewModel)
        {
            this.InitializeComponent();
            this.DataContext = searchFilesViewModel;
        }
    }
}
