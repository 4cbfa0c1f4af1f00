/*
 * Code-behind for the directory explorer list. It hands the view model to the view and turns
 * clicks and double-clicks into view model commands that receive DiskPiece items. It focuses the
 * item under a mouse press. It starts a drag of the selected pieces once the mouse moves past the
 * system drag distance with the left button held. The drag relies on startPoint, which the
 * left-button press records before any move reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ShredderUIWpf.DirectoryExplorerModule.ViewModels;
using System.Windows.Input;
using System.Windows.Media;
using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Model;
using log4net;

namespace ShredderUIWpf.DirectoryExplorerModule.Views
{
    /// <summary>
    /// Interaction logic for DirectoryExplorerView.xaml
    /// </summary>
    public partial class DirectoryExplorerView : UserControl
    {
        private ILog _log = LogManager.GetLogger(typeof(DirectoryExplorerView));
        public DirectoryExplorerView(DirectoryExplorerViewModel directoryExplorerViewModel)
        {
            InitializeComponent();
            // View is set first: the column style's converter reads it once DataContext is set.
            directoryExplorerViewModel.View = this;
            this.DataContext = directoryExplorerViewModel;
        }

        private void ToShredder_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the DataContext set in the constructor being this view model.
            DirectoryExplorerViewModel dem =
                this.DataContext as DirectoryExplorerViewModel;

            // A copy: the pieces are published later, after the selection may have changed.
            dem.MoveToShredCommand.Execute(this.ExplorerListView.SelectedItems.Cast<DiskPiece>().ToList());
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            DirectoryExplorerViewModel dem =
                this.DataContext as DirectoryExplorerViewModel;

            List<DiskPiece> diskPieces;
            // Copying inside a lock on the selection's SyncRoot gives RefreshCommand a separate
            // list of the pieces selected at click time.
            lock (this.ExplorerListView.SelectedItems.SyncRoot)
            {
                diskPieces = new List<DiskPiece>(this.ExplorerListView.SelectedItems.Cast<DiskPiece>());
            }

            dem.RefreshCommand.Execute(diskPieces);
        }

        private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem lvItem = sender as ListViewItem;
            // Uses the item's own DataContext, so an item whose data is not a DiskPiece passes
            // null to OpenCommand.
            DiskPiece diskPiece = lvItem.DataContext as DiskPiece;
            (this.DataContext as DirectoryExplorerViewModel).OpenCommand.Execute(diskPiece);
        }

        void OnListViewItem_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If we already handled the event, don't do anything
            if (e.Handled) return;

            // The search starts at the clicked element's parent and climbs visual, then logical,
            // parents. A click on text inside a row therefore finds its ListViewItem, and a click
            // outside any row ends here.
            ListViewItem lvItem = MyVisualTreeHelper.FindParent<ListViewItem>((DependencyObject)e.OriginalSource);
            if (lvItem == null) return;

            // Focus the item if it can take focus and doesn't have it yet
            if (lvItem.Focusable && !lvItem.IsFocused)
            {
                lvItem.Focus();
            }
        }

        /// <summary>
        /// Recorded on left press in window-root coordinates and compared in List_MouseMove to
        /// decide whether a drag has begun.
        /// </summary>
        Point startPoint;

        // Helper to search up the VisualTree
        private static T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            // Unlike MyVisualTreeHelper.FindParent, this tests the starting element itself first
            // and follows only visual parents.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
        }

        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            // Both points share the same reference. If the vertical threshold were 4, a press at
            // (100,100) and a move to (103,106) give a diff of (-3,-6), and |-6| > 4 starts a
            // drag.
            Vector diff = startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // Get the dragged ListViewItem
                    ListView listView = sender as ListView;
                    List<DiskPiece> draggedPieces = new List<DiskPiece>();

                    ListViewItem listViewItem =
                        FindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);

                    // A drag starts only when the pointer is over a row holding a DiskPiece.
                    if(listViewItem == null || !( listViewItem.Content is DiskPiece)) return;

                    if(listView.SelectedItem == null) return;

                    if (listView.SelectedItems == null || listView.SelectedItems.Count <= 0) 
                        return; 

                    // Every selected item is dragged, not just the row under the pointer.
                    foreach (object ob in listView.SelectedItems)
                    {
                        draggedPieces.Add(ob as DiskPiece);
                    }

                    _log.Debug(string.Format("OnMoveToShredCommandExecuted {0}", draggedPieces.Count));

                    // The list is stored under the format name "DiskPiece", the key a drop handler
                    // passes to GetData.
                    DataObject dragData = new DataObject("DiskPiece", draggedPieces);
                    // DoDragDrop does not return until the drop ends, and it offers only the Move
                    // effect.
                    DragDrop.DoDragDrop(listViewItem, dragData, DragDropEffects.Move);

                }
            }
        }
    }
}
