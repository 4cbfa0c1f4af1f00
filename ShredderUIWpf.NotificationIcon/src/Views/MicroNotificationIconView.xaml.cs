/*
 * Hosts the micro progress popup and binds it to the injected view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ShredderUIWpf.NotificationIcon.ViewModels;

namespace ShredderUIWpf.NotificationIcon.Views
{
	public partial class MicroNotificationIconView : UserControl
	{
		public MicroNotificationIconView(MicroNotificationViewModel microNotificationViewModel)
		{
			InitializeComponent();

			this.DataContext = microNotificationViewModel;
			this.Loaded += new RoutedEventHandler(MicroNotificationIconView_Loaded);
		}

		/// <summary>
		/// The popup lives in Resources, outside the control's tree, so it does not inherit
		/// DataContext and has it copied here.
		/// </summary>
		void MicroNotificationIconView_Loaded(object sender, RoutedEventArgs e)
		{
			  (this.Resources["popup"] as Popup).DataContext = this.DataContext;
		}
	}
}
