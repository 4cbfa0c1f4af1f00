// Stands in for Prism 4's UnityBootstrapper (Microsoft.Practices.Prism.UnityExtensions), on
// Unity 5 (namespace Unity): Run goes through Prism's steps in Prism's order.
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
	public abstract class UnityBootstrapper
	{
		public IUnityContainer Container { get; protected set; }

		/// <summary>
		/// Module catalog, container, its configuration, the shell and the shell's regions, then
		/// each module of the catalog, in catalog order, built by the container and initialised.
		/// </summary>
		public void Run()
		{
			ModuleCatalog catalog = (ModuleCatalog)CreateModuleCatalog();
			ConfigureModuleCatalog();
			Container = new UnityContainer();
			ViewModelLocator.CreateViewModel = type => Container.Resolve(type);
			ConfigureContainer();
			DependencyObject shell = CreateShell();
			((RegionManager)Container.Resolve<IRegionManager>()).AddRegions(shell);
			foreach (Type moduleType in catalog.ModuleTypes)
			{
				((IModule)Container.Resolve(moduleType)).Initialize();
			}
		}

		protected virtual IModuleCatalog CreateModuleCatalog()
		{
			return new ModuleCatalog();
		}

		protected virtual void ConfigureModuleCatalog()
		{
		}

		/// <summary>
		/// Registers one event aggregator and one region manager. The container answers for
		/// IUnityContainer with itself.
		/// </summary>
		protected virtual void ConfigureContainer()
		{
			Container.RegisterInstance<IEventAggregator>(new EventAggregator());
			Container.RegisterInstance<IRegionManager>(new RegionManager());
		}

		protected abstract DependencyObject CreateShell();
	}
}
