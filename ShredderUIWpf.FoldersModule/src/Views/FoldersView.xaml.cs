/*
 * Keeps a back and forward history of the folders selected in the view model's tree and drives
 * that selection from the toolbar buttons. The view listens to the view model's PropertyChanged,
 * and each change of SelectedTreeItem becomes the new current folder. Back and Forward select a
 * folder by setting its IsTreeItemSelected, and expect that change to return through the same
 * handler. Double-clicking a row of the details list opens its file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FoldersModule.ViewModels;

namespace ShredderUIWpf.FoldersModule.Views
{
    /// <summary>
    /// Interaction logic for FoldersView.xaml. Back and Forward walk the folders selected in the
    /// tree; Up selects the parent of the current one.
    /// </summary>
    public partial class FoldersView : UserControl
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(FoldersView));
        private readonly Stack<FolderInfo> _back = new Stack<FolderInfo>();
        private readonly Stack<FolderInfo> _forward = new Stack<FolderInfo>();
        private FolderInfo _current;
        /// <summary>
        /// True only while Navigate sets a selection, so the handler records no history for that
        /// change.
        /// </summary>
        private bool _isNavigating;

        public FoldersView(FoldersViewModel foldersViewModel)
        {
            InitializeComponent();
            this.DataContext = foldersViewModel;
            foldersViewModel.View = this;
            foldersViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "SelectedTreeItem")
                return;
            var selected = ((FoldersViewModel)sender).SelectedTreeItem;
            // A selection made by the user starts a new forward history.
            if (!_isNavigating && _current != null && _current != selected)
            {
                // At A, the user selects B: A goes on the back stack and the forward stack is
                // emptied. The first selection, with no current folder, records nothing.
                _back.Push(_current);
                _forward.Clear();
            }
            _current = selected;
        }

        private void cbBack_Click(object sender, RoutedEventArgs e)
        {
            Navigate(_back, _forward);
        }

        private void cbForward_Click(object sender, RoutedEventArgs e)
        {
            Navigate(_forward, _back);
        }

        private void cbUp_Click(object sender, RoutedEventArgs e)
        {
            // Up is not flagged as navigation, so it is recorded like a user selection.
            if (_current != null && _current.Parent != null)
                _current.Parent.IsTreeItemSelected = true;
        }

        private void Navigate(Stack<FolderInfo> from, Stack<FolderInfo> to)
        {
            if (from.Count == 0)
                return;
            // Back from B with back holding A: B goes on the forward stack, A is selected and
            // becomes current. Forward then reverses this.
            to.Push(_current);
            _isNavigating = true;
            from.Pop().IsTreeItemSelected = true;
            _isNavigating = false;
        }

        /// <summary>
        /// Opens the double-clicked file with its associated program.
        /// </summary>
        private void lvDetails_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Finds the row around the clicked element; a click outside a row, or on a row that is
            // not a file, does nothing.
            var item = ItemsControl.ContainerFromElement((ItemsControl)sender, (DependencyObject)e.OriginalSource) as ListViewItem;
            var file = item == null ? null : item.DataContext as FileInfo;
            if (file == null || file.Path == null)
                return;
            try
            {
                Process.Start(file.Path);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Impossible open: {0}, {1}", file.Path, ex.Message);
            }
        }
    }
}
