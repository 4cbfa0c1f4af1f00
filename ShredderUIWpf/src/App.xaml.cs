/*
 * Starts the application as either the primary instance or a forwarder. The constructor checks
 * admin rights and then takes the named mutex ShredderMutex. A secondary instance passes its
 * command-line file to the running one and shuts down. The primary builds the Prism shell through
 * Bootstrapper, publishes the Home view and installs ShredderService on a pool thread. The named
 * event WaitOnShredderAppRun is set once that install ends, even if it fails, and
 * ProcessCommandLine waits on it before calling ShredderClient. OnExit releases the mutex and
 * uninstalls the service.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Unity;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using log4net;
using log4net.Config;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Helpers;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Interproc;
using ShredderUIWpf.Properties;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;

namespace ShredderUIWpf
{
	public partial class App : Application
	{
		/// <summary>
		/// Assigned on the pool thread as soon as the service is constructed, before Install runs.
		/// OnExit reads it to decide whether this instance must release the mutex and uninstall.
		/// </summary>
		private ShredderService service = null;
		private static ILog _log = LogManager.GetLogger(typeof(App));
		/// <summary>
		/// Static, so the mutex object lives for the whole process until OnExit releases it.
		/// </summary>
		private static Mutex startupMutex;

		public static App Instance { get; private set; }

		public IUnityContainer Container { get; private set; }

		/// <summary>
		/// Only tests whether some process has already created ShredderMutex. OpenExisting throws
		/// WaitHandleCannotBeOpenedException when no such mutex exists.
		/// </summary>
		private bool IsMutexAlreadyOpen() {
			try{
				Mutex.OpenExisting("ShredderMutex");
				return true;
			}catch (WaitHandleCannotBeOpenedException) {
				return false;
			}
		}

		public App() {

			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			var sw = new Stopwatch();
			sw.Start();
			EventWaitHandle completed = null;
			try {
				XmlConfigurator.Configure();
				_log.InfoFormat("Application initializating, {0}.", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);

				bool lacksRights = false;
				try{
					// The rights check runs only when no instance is running yet. A first start
					// must be both elevated and run as administrator. A later start, which only
					// forwards its file, skips the check.
					lacksRights = (!IsMutexAlreadyOpen() && (!UserAccountControlHelper.IsProcessElevated() || !UserAccountControlHelper.IsRunAsAdmin()));
				}catch(Exception exc){
					// A failure while checking rights leaves lacksRights false, so startup
					// continues.
					_log.InfoFormat("Impossible Evaludate rights, {0}, {1}.", exc.Message, exc.StackTrace);
					lacksRights = false;
				}
				if(lacksRights){
					MessageBox.ShowModal(MessageBoxType.INFO, MessageButtons.OK, ShredderUIWpf.Properties.Resources.ApplicationTitle,
					                             ShredderUIWpf.Properties.Resources.ErrorMessageDontHaveEnoughRight);
					_log.Info("Instance run without enough rights.");
					Shutdown();
					return;
				}

				string[] inArgs = Environment.GetCommandLineArgs();

				App.Instance = this;

				_log.InfoFormat("Logging system details.");
				LoggingSystemDetailsHelper.LoggingSystemDetails();

				startupMutex = new Mutex(true, "ShredderMutex");
				
				// With initiallyOwned true, the creating process owns the mutex and WaitOne(1)
				// returns at once. If another instance already owns it, the wait times out after
				// one millisecond and this start is treated as secondary.
				if (!startupMutex.WaitOne(1)) {
					_log.Info("Secondary instance: running.");

					// args[0] is the program path, so a second element means a command file was
					// given.
					if (inArgs != null && inArgs.Length >= 2) {
						_log.Info("processing command line");
						ProcessCommandLine(inArgs);
					} else {
						_log.Info("command line is empty, just another start.");
						MessageBox.ShowModal(MessageBoxType.ERROR, MessageButtons.OK, ShredderUIWpf.Properties.Resources.ApplicationTitle,
						                     ShredderUIWpf.Properties.Resources.ErrorMessageAlreadyStarted);
					}
					_log.Info("Secondary instance: closing.");

					Shutdown();
					return;
				}

				
				try {
					Stopwatch boot = Stopwatch.StartNew();
					// The event is created early so that a secondary instance started during boot
					// finds it and waits. If no event exists, the secondary instance calls the
					// service without waiting.
					completed = NamedEventsHelper.OpenOrCreate("WaitOnShredderAppRun");

					ShutdownMode = ShutdownMode.OnMainWindowClose;
					// The shell and the modules' views are built below, before Main loads App.xaml:
					// its theme must be there first for their StaticResource keys. Main's later
					// call then does nothing.
					InitializeComponent();
					Bootstrapper bootstrapper = new Bootstrapper();
					bootstrapper.Run();
					Container = bootstrapper.Container;
					// The shell opens on the home page: shown as the Home button shows it, to the
					// shell and every module, before a command file can change the view.
					Container.Resolve<IEventAggregator>().GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Home);

					// Install runs off the UI thread. The finally block sets the event whether or
					// not the install succeeds, so every waiter is released.
					ThreadPool.QueueUserWorkItem((u) => {
						try{
							service = new ShredderService();
							service.Install();
							boot.Stop();
							DebugHelper.LogStopwatchMessage(_log, boot, "Boot");
						}catch(Exception exc2){
							_log.ErrorFormat("Incorrect install the command service, {0}, {1}", exc2.Message, exc2.StackTrace);
						}finally{
							completed.Set();
						}
					});

				} catch (Exception exc) {
					_log.ErrorFormat("App initialization failed: {0}, {1}", exc.Message, exc.StackTrace);
					completed.Set();
				}

				// The primary instance also runs its own command-line file, once the wait inside
				// ProcessCommandLine sees the install finish.
				ProcessCommandLine(inArgs);
			} catch (Exception exc) {
				_log.ErrorFormat("Main method failed: {0}, {1}", exc.Message, exc.StackTrace);
				throw;
			}finally{
				_log.Info("App: done.");
				sw.Stop();
				DebugHelper.LogStopwatchMessage(_log, sw, "App run");
			}
		}

		/// <summary>
		/// A thrown object that is not an Exception has no details to unpack, so only a bare fatal
		/// line is logged.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			if(!(e.ExceptionObject is Exception)) {
				_log.Fatal("Fatal, nothing details more");
				return;
			}
			PrintUnhandledExceptionDetails(0, e.ExceptionObject as Exception);
		}

		/// <summary>
		/// Logs the exception and then recurses into InnerException with level + 1 until it is
		/// null. For example, an outer exception wrapping one inner exception logs levels 0 and 1.
		/// </summary>
		private void PrintUnhandledExceptionDetails(int level, Exception ex) {
			if(ex == null)
				return;
			_log.Fatal(string.Format("Level: {0}, Message: {1}, StackTrace: {2} ", level, ex.Message, ex.StackTrace));
			PrintUnhandledExceptionDetails(level + 1, ex.InnerException);
		}

		/// <summary>
		/// Used by both instances. It requires args[1] to name an existing file, waits up to 300000
		/// ms (5 minutes) for the service-ready event, then sends the file's full path to the
		/// primary's command service. Failures are only logged.
		/// </summary>
		private static void ProcessCommandLine(string[] args) {
			if(args == null || args.Length < 2)
				return;

			if (!File.Exists(args[1])) {
				_log.Info(string.Format("File unavailable '{0}'", args[1]));
				return;
			}
									
			_log.Info(string.Format("Processing command line: '{0}'", Environment.CommandLine));

			_log.Info("Check the application should be launched, service opened");
			EventWaitHandle wait = NamedEventsHelper.OpenExists("WaitOnShredderAppRun");
			// A null handle means the event was never created, so the call goes ahead without
			// waiting.
			if (wait != null && !wait.WaitOne(300000)) {
				_log.Info(":(, after 5 min application not started");
				return;
			}
			_log.Info("Connecting to main service");
			try {
				ShredderClient client = new ShredderClient();
				_log.Info(string.Format("Launching command stored in '{0}'", args[1]));
				client.ExecuteCommand(Path.GetFullPath(args[1]));
			} catch (Exception e) {
				_log.Info(string.Format("Fail to call command, {0}, {1}", e.Message, e.StackTrace));
			}
		}

		protected override void OnStartup(StartupEventArgs e) {
			_log.Info("Application statring.");
			// args.Handled is left false, so after being logged the exception still takes its
			// default course.
			DispatcherUnhandledExceptionEventHandler handler = (sender, args) => {
				_log.Error("Main method failed: ", args.Exception);
				return;
			};
			Application.Current.DispatcherUnhandledException += handler;
			base.OnStartup(e);
		}

		protected override void OnExit(ExitEventArgs e) {
			_log.Info("Application exiting.");

			// Only the instance that installed the command service owns the mutex.
			if (service != null) {
				startupMutex.ReleaseMutex();
				service.UnInstall();
			}
			base.OnExit(e);
			_log.Info("Application exit.");
		}
	}

}
