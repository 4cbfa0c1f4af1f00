/*
 * Code-behind for the About dialog. The constructor resolves the event aggregator and a
 * TryoutVersionModel from the Unity container and binds the window to the model. When loaded, the
 * window shows the product name and the entry assembly's version. The close button ends the
 * dialog.
 */
using System;
using System.Reflection;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Unity;
using ShredderUIWpf.TrialModule.ViewModels;

namespace ShredderUIWpf {
	/// <summary>
	/// Interaction logic for About.xaml
	/// </summary>
	public partial class About {

		private readonly IEventAggregator _eventAggregator;
		private readonly IUnityContainer _container;

		public About(IUnityContainer container) {
			Loaded += About_Loaded;
			this.InitializeComponent();
			
			_container = container;
			_eventAggregator = _container.Resolve<IEventAggregator>();
			DataContext = _container.Resolve<TryoutVersionModel>();
		}

		void About_Loaded(object sender, RoutedEventArgs e) {
			NameAndVersionTextBlock.Text = string.Format("Easy File Shredder, Version {0}", Assembly.GetEntryAssembly().GetName().Version);
		}

		void Close_Click(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}

		void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
			// Passing the absolute URI to Process.Start opens it with its registered shell
			// handler, and setting Handled stops the hyperlink from navigating on its own.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}
	}
}
