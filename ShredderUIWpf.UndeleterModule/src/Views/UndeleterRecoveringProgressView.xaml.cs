/*
 * Shows recovery progress bound to its view model, and shows a scanner label until the current
 * chapter's content collection reports added items. The constructor binds the model, gives it a
 * back-reference to this control, and subscribes to that collection. Dragging the splitter resizes
 * the drive tree and a host ContentControl by equal and opposite amounts. It then climbs the
 * visual tree from a Border ancestor. The first time a Border is found at the fourth step with a
 * Grid just below it, it inserts one extra GridSplitter into that Grid.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Specialized;
using ShredderUIWpf.Common;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.UndeleterModule.ViewModels;

namespace ShredderUIWpf.UndeleterModule.Views
{
    /// <summary>
    /// Interaction logic for UndeleterRecoveringProgressView.xaml
    /// </summary>
    public partial class UndeleterRecoveringProgressView : UserControl
    {
        public UndeleterRecoveringProgressView(UndeleterRecoveringProgressViewModel model)

        {

            InitializeComponent();
            this.DataContext = model;
            // The view model keeps a reference back to this control through its View property.
            model.View=this;
            // The subscription is made once, against the chapter that is current when the view is
            // constructed.
            model.CurrentChapter.Content.ObservableCollection.CollectionChanged += ObservableCollection_CollectionChanged;
        }

        void ObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {


            // Add, Replace and Move events carry NewItems and hide the label. Remove and Reset
            // carry none, so the label shows again even if items remain.
            if (e.NewItems!=null && e.NewItems.Count>0)
            {
                lblScanner.Visibility = Visibility.Hidden;
            }
            else
            {
                lblScanner.Visibility = Visibility.Visible;
            }
        }

        private void GridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The list narrows by the distance dragged and the host ContentControl above widens by
            // the same amount. For example, with ActualWidth 400 and a drag of 30 the list becomes
            // 370 and the host grows by 30; neither drops below zero.
            DriveInfosTreeView.Width = Math.Max(0, DriveInfosTreeView.ActualWidth-e.HorizontalChange);
            var vis=this.Parent;
            if (vis != null)
            {
               var cp= vis.FindAncestorWithChild<ContentPresenter>();
               var c = vis.FindAncestorWithChild<ContentControl>();
               if (c != null)
               {

                   c.Width = Math.Max(0, c.ActualWidth+e.HorizontalChange);
               }
               var b = vis.FindAncestorWithChild<Border>();
               if (b != null)
               {
                   var result = b.Parent as Grid;
                   vis = b.Parent;
                   var prevVis = vis;
                   // Walks at most five levels up the visual tree, starting from the Border's
                   // parent.
                   for (int counter = 0; counter < 5; counter++)
                   {
                       // The walk stops early at a null parent or at an element whose ToString()
                       // text equals "ShredderUIWpf.Shell".
                       if (vis == null || vis.ToString() == "ShredderUIWpf.Shell")
                           break;
                       if (vis is Border)
                       {
                       // Only a Border reached at counter 3, the fourth step up, is acted on.
                       // Borders met at other steps are passed over.
                       if (counter == 3)
                       {
                           // At the fourth level, the splitter goes into the grid one step below
                           // this border, once.
                           if (prevVis is Grid && _splitter == null)
                           {
                               var grid = prevVis as Grid;
                               result = grid;
                               var countColumns = grid.ColumnDefinitions.Count;
                               GridSplitter splitter = _splitter = new GridSplitter();
                               splitter.BorderThickness = new Thickness(5);
                               if (counter == 1)
                               {
                                   splitter.BorderBrush = new SolidColorBrush(Colors.Orange);
                               }
                               else splitter.Background = new SolidColorBrush(Colors.White);
                               splitter.HorizontalAlignment = HorizontalAlignment.Center;
                               splitter.Visibility = Visibility.Visible;
                               Grid.SetRow(splitter, 0);
                               // With exactly three columns the splitter sits in the middle
                               // column, index 1. Any other column count puts it in column 0.
                               if (grid.ColumnDefinitions.Count == 3)
                               {
                                   Grid.SetColumn(splitter, 1);
                               }
                               else
                               {
                                   Grid.SetColumn(splitter, 0);
                               }
                               // Spans are set only when the grid defines rows or columns.
                               // Otherwise the default span of 1 stays.
                               if (grid.RowDefinitions.Count > 0)
                               {
                                   Grid.SetRowSpan(splitter, grid.RowDefinitions.Count);
                               }
                               if (grid.ColumnDefinitions.Count > 0)
                               {
                                   Grid.SetColumnSpan(splitter, grid.ColumnDefinitions.Count);
                               }
                               grid.Children.Add(splitter);
                           }
                               

                           // Reaching a Border at the fourth step ends the walk, whether or not a
                           // splitter was added.
                           if (counter == 3)
                           {
                               var count1 = result == null ? 0 : result.Children.Count;
                               break;
                           }

                       }
                       }
                       // prevVis trails one level below vis, which lets the Grid under a matching
                       // Border be found.
                       prevVis = vis;
                       vis = VisualTreeHelper.GetParent(vis);
                   }




               }
               
                   UndeleterExplorerView explorerView = vis.FindAncestorWithChild<UndeleterExplorerView>();
                
            }
           
            

        }

        /// <summary>
        /// Holds the splitter once it is created and is never cleared here. Later drags therefore
        /// skip creation, and each view instance adds at most one splitter.
        /// </summary>
        private GridSplitter _splitter;
  
    }
}
