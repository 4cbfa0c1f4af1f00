/*
 * Code-behind for the statistics panel: it takes its view model from the container, sets it as
 * DataContext, and moves the layout between visual states when the run state changes or the arrow
 * is clicked.
 */
using System.Windows;
using System.Windows.Input;
using ShredderUIWpf.StatisticsModule.Framework;
using ShredderUIWpf.StatisticsModule.ViewModels;

namespace ShredderUIWpf.StatisticsModule.Views
{
    public partial class StatisticsView
    {
        public StatisticsView(StatisticsViewModel statisticsViewModel)
        {
            InitializeComponent();
            DataContext = statisticsViewModel;
            // The run state arrives on the publisher's thread; the visual state follows it on the UI thread.
            statisticsViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsShreddingInProgress")
                    Dispatcher.BeginInvoke(new System.Action(() => ProgressChanged(statisticsViewModel.IsShreddingInProgress)));
            };
        }

        /// <summary>
        /// Any non-null value, true or false, shows the collapsed progress layout; only null, the
        /// value before a run or after a new session, returns to StartState.
        /// </summary>
        private void ProgressChanged(bool? b)
        {
            if (b != null)
            {
                VisualStateManager.GoToElementState(LayoutRoot, "ProgressCollapsedState", true);
                return;
            }
            VisualStateManager.GoToElementState(LayoutRoot, "StartState", true);
        }


        private State _currentState;

        /// <summary>
        /// Each click flips between the extended and collapsed progress layouts and records which
        /// one is now shown.
        /// </summary>
        private void arrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_currentState == State.Collapsed)
            {
                VisualStateManager.GoToElementState(LayoutRoot, "ProgressExtendedState", true);
                _currentState = State.Extended;
            }
            else
            {
                VisualStateManager.GoToElementState(LayoutRoot, "ProgressCollapsedState", true);
                _currentState = State.Collapsed;
            }
        }
    }
}
