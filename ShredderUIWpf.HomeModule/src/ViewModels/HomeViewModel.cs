/*
 * Turns a chapter tile click into a ChangedCurrentMainWindowViewEvent: OpenChapterCommand passes
 * its MainWindowViews argument to the handler, which publishes it on the event aggregator.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using Unity;

namespace ShredderUIWpf.HomeModule.ViewModels
{
	/// <summary>
	/// The start page: each chapter tile opens its view in the main window.
	/// </summary>
	public class HomeViewModel
	{
		private readonly IEventAggregator _eventAggregator;

		public HomeViewModel(IEventAggregator eventAggregator, IUnityContainer container)
		{
			_eventAggregator = eventAggregator;
			OpenChapterCommand = new DelegateCommand<MainWindowViews?>(OnOpenChapterCommandExecuted);
		}

		public DelegateCommand<MainWindowViews?> OpenChapterCommand { get; private set; }

		private void OnOpenChapterCommandExecuted(MainWindowViews? view)
		{
			// A null command parameter makes view.Value throw InvalidOperationException.
			_eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(view.Value);
		}
	}
}
