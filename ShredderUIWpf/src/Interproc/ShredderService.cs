using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Windows;
using log4net;
using Microsoft.Practices.Prism.Events;
using SettingsConfiguration.Interop;
using ShredderUIWpf.Common.Events;
using Unity;

namespace ShredderUIWpf.Interproc
{
	/// <summary>
	/// The running instance's end of the command channel: a named-pipe service (App.config) that
	/// reads the command file a secondary start or the desktop shell hands over and publishes it
	/// as InteropCommandEvent on the UI thread.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ShredderService : IShredderCommandService
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShredderService));
		private readonly IEventAggregator _eventAggregator;
		private readonly Action<Action> _dispatch;
		private ServiceHost _host;

		public ShredderService()
			: this(App.Instance.Container.Resolve<IEventAggregator>(), action => Application.Current.Dispatcher.BeginInvoke(action))
		{
		}

		public ShredderService(IEventAggregator eventAggregator, Action<Action> dispatch)
		{
			_eventAggregator = eventAggregator;
			_dispatch = dispatch;
		}

		public void Install()
		{
			_host = new ServiceHost(this);
			_host.Open();
			_log.Info("Command service opened.");
		}

		public void UnInstall()
		{
			if (_host != null)
			{
				_host.Close();
				_host = null;
			}
		}

		/// <summary>
		/// BeginInvoke, not Invoke: the primary instance calls itself from the UI thread before
		/// Run, and a blocking call would wait until the channel times out.
		/// </summary>
		public void ExecuteCommand(string file)
		{
			ShredderCommand command;
			using (var stream = File.OpenRead(file))
			{
				command = (ShredderCommand)new DataContractSerializer(typeof(ShredderCommand)).ReadObject(stream);
			}
			_log.InfoFormat("Command {0} read from '{1}'", command.Command, file);
			_dispatch(() =>
			{
				_eventAggregator.GetEvent<InteropCommandEvent>().Publish(command);
				_eventAggregator.GetEvent<WindowMakeMeActvieEvent>().Publish(true);
			});
		}
	}
}
