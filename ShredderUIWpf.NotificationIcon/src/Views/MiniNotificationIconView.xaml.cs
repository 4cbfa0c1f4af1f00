/*
 * Hosts the mini progress popup and binds it to the view model that Unity injects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ShredderUIWpf.NotificationIcon.ViewModels;

namespace ShredderUIWpf.NotificationIcon.Views
{
	public partial class MiniNotificationIconView : UserControl
	{
		public MiniNotificationIconView(MiniNotificationIconViewModel miniNotificationIconViewModel)
        {
            InitializeComponent();

			this.DataContext = miniNotificationIconViewModel;
			this.Loaded += new RoutedEventHandler(MiniNotificationIconView_Loaded);
        }

		/// <summary>
		/// A Popup stored in Resources sits outside the visual tree and would get no DataContext.
		/// The resource must exist under the key popup.
		/// </summary>
		void MiniNotificationIconView_Loaded(object sender, RoutedEventArgs e)
		{
			  (this.Resources["popup"] as Popup).DataContext = this.DataContext;
		}
	}
}
