/*
 * Code-behind for the explorer view, which builds its XAML content and binds it to the view model
 * passed in by its creator.
 */
using System.Windows;
using System.Windows.Controls;
using ShredderUIWpf.Common;
using ShredderUIWpf.UndeleterModule.ViewModels;


namespace ShredderUIWpf.UndeleterModule.Views
{
    /// <summary>
    /// Interaction logic for UndeleterExplorerView.xaml
    /// </summary>
    public partial class UndeleterExplorerView : UserControl
    {
        public UndeleterExplorerView(UndeleterExplorerViewModel model)

        {
         
            InitializeComponent();
            // This runs after InitializeComponent, so every binding declared in the XAML resolves
            // against the supplied model.
            this.DataContext = model;
        }


    }
}
