/*
 * A Prism Unity bootstrapper that lists the feature modules, registers the shared services in the
 * container and builds the shell. The base Run calls CreateModuleCatalog, then ConfigureContainer,
 * then CreateShell, so every service the shell constructor resolves is already registered.
 * ConfigureContainer also probes the settings database; it recreates the file when the database
 * cannot be opened and shuts down if that fails too. Services are mostly registered as single
 * instances, and some objects are shared by several registrations.
 */
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using System;
using System.Data.Linq;
using System.IO;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.ControlPanelModule.Repositories;
using ShredderUIWpf.ControlPanelModule.Services;
using ShredderUIWpf.FilesShreddingProgressModule.Services;
using ShredderUIWpf.Properties;
using log4net;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;

namespace ShredderUIWpf 
{	class Bootstrapper : UnityBootstrapper{

		private ILog _log = LogManager.GetLogger(typeof(Bootstrapper));

		protected override void ConfigureModuleCatalog() {
			base.ConfigureModuleCatalog();
		}

		/// <summary>
		/// Resolves the six constructor arguments from the container filled in ConfigureContainer,
		/// and shows the window before returning it as the Prism shell.
		/// </summary>
		protected override DependencyObject CreateShell() {
			var shell = new Shell(Container.Resolve<IEventAggregator>(), Container, Container.Resolve<IExtensionAnalizerService>(), Container.Resolve<IFolderInfoService>(), Container.Resolve<IPresetRepository>(), Container.Resolve<ICustomMethodsService>());
			shell.Show();
			return shell;
		}

		/// <summary>
		/// Each feature module is registered by type, and Prism creates and initializes them from
		/// this catalog after the shell exists.
		/// </summary>
		protected override IModuleCatalog CreateModuleCatalog() {
			ModuleCatalog catalog = new ModuleCatalog();
			catalog.AddModule(typeof(SearchFilesModule.SearchFilesModule));
			catalog.AddModule(typeof(FilesShreddingProgressModule.FilesShreddingProgressModule));
			catalog.AddModule(typeof(DirectoryExplorerModule.DirectoryExplorerModule));
			catalog.AddModule(typeof(FoldersModule.FoldersModule));
			catalog.AddModule(typeof(FreeDiskSpaceModule.FreeDiskSpaceModule));
			catalog.AddModule(typeof(EntireDiskShreddingModule.EntireDiskShreddingModule));
			catalog.AddModule(typeof(ControlPanelModule.ControlPanelModule));
			catalog.AddModule(typeof(NotificationIcon.NotificationIconModule));
			catalog.AddModule(typeof(StatisticsModule.StatisticsModule));
			catalog.AddModule(typeof(SettingsModule.SettingsModule));
			catalog.AddModule(typeof(UndeleterModule.UndeleterModule));
			catalog.AddModule(typeof(UnderConstructionModule.UnderConstructionModule));
			catalog.AddModule(typeof(TrialModule.TrialModule));
			catalog.AddModule(typeof(NavigationPanelModule.NavigationPanelModule));

			return catalog;
		}

		protected override void ConfigureContainer()
		{
			_log.InfoFormat("Bootstrapper.ConfigureContainer, calling base....");
			base.ConfigureContainer();

			_log.InfoFormat("Bootstrapper.ConfigureContainer, checking database....");

			// Opening and closing the connection only tests that the database can be reached;
			// nothing is read.
			SettingsDB settingsDb = null;
			try{
				settingsDb = new SettingsDB(StringsStorage.SettingsDBConnectionString);
				settingsDb.Connection.Open();
				settingsDb.Connection.Close();
			}catch(Exception exception){
				try
				{
					_log.ErrorFormat("Impossible Open Databse {0}, error: {1}", StringsStorage.SettingsDBConnectionString, exception.Message);
					_log.InfoFormat("Trying create new database {0}", StringsStorage.SettingsDBConnectionString);
					// The file named by Connection.Database is removed first so that
					// CreateDatabase can build a new one in its place. Any settings the old file
					// held are lost.
					if (File.Exists(settingsDb.Connection.Database))
					{
						_log.InfoFormat("Trying delete the database file {0}", settingsDb.Connection.Database);
						File.Delete(settingsDb.Connection.Database);
					}
					settingsDb.CreateDatabase();
					_log.InfoFormat("Database {0} created", settingsDb.Connection.ConnectionString);
				}catch(Exception errorCreate){
					_log.ErrorFormat("Exist, Impossible Create Databse {0}, error: {1}", StringsStorage.SettingsDBConnectionString, errorCreate.Message);
					// If the database cannot be created, the user is told and the application
					// shuts down with exit code 0. The return skips every service registration
					// below.
					MessageBox.ShowModal(MessageBoxType.ERROR, MessageButtons.OK, ShredderUIWpf.Properties.Resources.SystemFailureAlert,
					                     ShredderUIWpf.Properties.Resources.ErrorCreateDatabase);
					Application.Current.Shutdown(0);
					return;
				}
			}

			_log.InfoFormat("Bootstrapper.ConfigureContainer, ForbiddenPathesService....");
			// Registration order matters: the forbidden-paths and disk services must be in the
			// container before the Resolve calls below use them.
			Container.RegisterInstance(typeof(IForbiddenPathesService), new ForbiddenPathesService());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, SettingsService....");
			Container.RegisterInstance(typeof(ISettingsService), new SettingsService());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, SettingsDB....");
			Container.RegisterInstance(typeof(SettingsDB), settingsDb);
			
			Container.RegisterInstance(typeof(IExtensionAnalizerService), new ExtensionAnalizerService());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, DiskService....");
			Container.RegisterInstance(typeof(IDiskService), new DiskService());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, FileSystemMonitorService....");
			// One monitor instance is registered twice. It is wrapped together with the
			// forbidden-paths service as IFileSystemMonitorService, and registered bare as
			// IBlockerSystemMonitorService, so both registrations share the same underlying
			// monitor.
			var fileSystemMonitorService = new FileSystemMonitorService(); 
			Container.RegisterInstance(typeof(IFileSystemMonitorService), new FilteredFileSystemMonitorService(fileSystemMonitorService, Container.Resolve<IForbiddenPathesService>()));
			Container.RegisterInstance(typeof(IBlockerSystemMonitorService), fileSystemMonitorService);
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IDiskService....");
			// The same folderService object is registered as IFolderInfoService and also handed
			// directly to CacheSelectionService, so the container and the cache selection share
			// one instance.
			var folderService = new FolderInfoService(Container.Resolve<IDiskService>(), Container.Resolve<IForbiddenPathesService>());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IFolderInfoService....");
			Container.RegisterInstance(typeof(IFolderInfoService), folderService);

			// The repository works on the settingsDb that was checked or recreated above, the same
			// object registered as SettingsDB.
			var presetRepository = new PresetRepository(settingsDb);
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IPresetRepository....");
			Container.RegisterInstance(typeof(IPresetRepository), presetRepository);

			var customMethodsService = new CustomMethodsService();
			_log.InfoFormat("Bootstrapper.ConfigureContainer, ICustomMethodsService....");
			Container.RegisterInstance(typeof(ICustomMethodsService), customMethodsService);
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, CacheExtendedService....");
			Container.RegisterInstance(typeof(ICacheExtendedService), new CacheExtendedService());

			_log.InfoFormat("Bootstrapper.ConfigureContainer, AutomaticRefresherService....");
			// The refresher receives the wrapped monitor, because IFileSystemMonitorService
			// resolves to the FilteredFileSystemMonitorService registered above.
			var automaticRefresherService = new AutomaticRefresherService(Container.Resolve<IFolderInfoService>(),
			                                                              Container.Resolve<IDiskService>(),
			                                                              Container.Resolve<IFileSystemMonitorService>(),
			                                                              Container.Resolve(typeof(IEventAggregator)) as IEventAggregator);
			_log.InfoFormat("Bootstrapper.ConfigureContainer, CacheSelectionService....");
			var cacheSelectionService = new CacheSelectionService(Container.Resolve(typeof(IEventAggregator)) as IEventAggregator, folderService);

			_log.InfoFormat("Bootstrapper.ConfigureContainer, FileSystemCacheService....");
			// The file-system cache depends on cacheSelectionService, so that object is built
			// first; the same instance is registered as ICacheSelectionService further down.
			var fileSystemCacheService = new FileSystemCacheService(Container.Resolve<IFolderInfoService>(), Container.Resolve<IEventAggregator>(), cacheSelectionService); 
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IFileSystemCacheService....");
			Container.RegisterInstance(typeof(IFileSystemCacheService), fileSystemCacheService);
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IAutomaticRefresherService....");
			Container.RegisterInstance(typeof(IAutomaticRefresherService), automaticRefresherService);
			_log.InfoFormat("Bootstrapper.ConfigureContainer, ICacheSelectionService....");
			Container.RegisterInstance(typeof(ICacheSelectionService), cacheSelectionService);
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, IWindowUISettings....");
			Container.RegisterInstance(typeof(IWindowUISettings), new WindowUISettings());
			
			_log.InfoFormat("Bootstrapper.ConfigureContainer, ModuleServices....");
			// Registered as a type rather than an instance, so under Unity's default lifetime each
			// resolve creates a new ModuleServices.
			Container.RegisterType<IModuleServices, ModuleServices>();

			_log.InfoFormat("Bootstrapper.ConfigureContainer, done.");
		}
	}
}
