using System.Windows;
using System.Windows.Controls;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FoldersModule.Controls.TreeView
{
    /// <summary>
    /// Picks the folder template for a FolderInfo and the file template for anything else.
    /// </summary>
    public class FolderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ExplorerTemplate { get; set; }
        public DataTemplate FileTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FolderInfo)
                return ExplorerTemplate;
            else
                return FileTemplate;
        }
    }
}
