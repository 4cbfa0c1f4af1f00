/*
 * Hosts the result popup and forwards its button clicks to commands on the injected
 * NotificationViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ShredderUIWpf.NotificationIcon.ViewModels;

namespace ShredderUIWpf.NotificationIcon.Views
{
    public partial class NotificationView : UserControl
    {
	    public NotificationView(NotificationViewModel notificationViewModel)
        {
            InitializeComponent();

            this.DataContext = notificationViewModel;
			this.Loaded += new RoutedEventHandler(NotificationView_Loaded);
        }

		/// <summary>
		/// Copies DataContext to the popup kept in Resources, since the popup does not inherit it
		/// from the control.
		/// </summary>
		void NotificationView_Loaded(object sender, RoutedEventArgs e)
		{
			  (this.Resources["popup"] as Popup).DataContext = this.DataContext;
		}

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The click handlers call the commands directly, and the true argument has no effect on
        /// the parameterless handlers behind them. DataContext must still be a
        /// NotificationViewModel.
        /// </summary>
        private void ShowResults_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as NotificationViewModel).ShowResultsCommand.Execute(true);
        }

        private void ShredDeletedFiles_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as NotificationViewModel).SmartCloseCommand.Execute(true);
        }
    }
}
