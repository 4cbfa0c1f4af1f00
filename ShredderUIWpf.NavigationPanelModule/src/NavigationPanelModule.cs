/*
 * Adds the navigation panel view to NavigationPanelRegion when Prism initializes the module.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using ShredderUIWpf.NavigationPanelModule.Views;
using Unity;

namespace ShredderUIWpf.NavigationPanelModule
{
	/// <summary>
	/// Puts the chapter list into the shell's navigation panel.
	/// </summary>
	public class NavigationPanelModule : IModule
	{
		private readonly IUnityContainer _container;
		private readonly IRegionManager _regionManager;

		public NavigationPanelModule(IUnityContainer unityContainer, IRegionManager regionManager)
		{
			_container = unityContainer;
			_regionManager = regionManager;
		}

		public void Initialize()
		{
			// Resolving NavigationPanelView makes the container build a HomeViewModel for its
			// constructor, so the panel's chapter commands publish the same event as the home
			// page.
			_regionManager.Regions["NavigationPanelRegion"].Add(_container.Resolve<NavigationPanelView>());
		}
	}
}
