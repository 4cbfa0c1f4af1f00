/*
 * Code-behind for the shredding progress view. The constructor sets the injected view model as the
 * data context and gives the view model a reference back to this view. Drags are accepted only
 * when they carry the "DiskPiece" format, and dropped pieces go to the view model. Double-clicking
 * a file row runs the view model's open command with that file's path.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ShredderUIWpf.FilesShreddingProgressModule.ViewModels;

namespace ShredderUIWpf.FilesShreddingProgressModule.Views
{
    public partial class FilesShreddingProgressView : UserControl
    {
        public FilesShreddingProgressView(FilesShreddingProgressViewModel filesShreddingProgressViewModel)
        {
            InitializeComponent();

            DataContext = filesShreddingProgressViewModel;
            filesShreddingProgressViewModel.View = this;
        }

        /// <summary>
        /// Data without the "DiskPiece" format shows the no-drop effect, and anything else shows a
        /// move.
        /// </summary>
        private void DropList_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("DiskPiece"))
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
            }
        }

        private void DropList_Drop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("DiskPiece")) return;

            // The data is cast with "as", so a payload that is not an IEnumerable<DiskPiece>
            // reaches the view model as null.
            e.Effects = DragDropEffects.Move;
            ((FilesShreddingProgressViewModel)this.DataContext).OnDiskPiecesSelectionAddedEventCompleted(e.Data.GetData("DiskPiece") as IEnumerable<DiskPiece>);
        }

        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeListViewItem = (Ricciolo.Controls.TreeListViewItem)sender;
            // Rows that are not ExtendedFileInfo leave the event unhandled, so it keeps routing.
            if (!(treeListViewItem.DataContext is ExtendedFileInfo))
            {
                e.Handled = false;
                return;
            }

            // The wrapped disk piece must be a FileInfo, or this cast throws.
            var path = ((FileInfo)((ExtendedFileInfo)treeListViewItem.DataContext).DiskPiece).Path;
            ((FilesShreddingProgressViewModel)this.DataContext).OpenCommand.Execute(path);
            // This marks the event handled, which stops it from bubbling to the enclosing tree
            // items.
            e.Handled = true;
        }
    }
}
