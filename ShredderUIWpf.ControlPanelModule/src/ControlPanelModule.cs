using ShredderUIWpf.ControlPanelModule.Repositories;
using ShredderUIWpf.ControlPanelModule.Services;
using ShredderUIWpf.ControlPanelModule.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace ShredderUIWpf.ControlPanelModule
{
	public class ControlPanelModule : IModule
	{
		IUnityContainer _container;
		IRegionManager _regionManager;

		/// <summary>
		/// Constructor for the module that loads all views under it. All dependencies are automatically injected.
		/// </summary>

		public ControlPanelModule(IUnityContainer unityContainer, IRegionManager regionManager)
		{
			_container = unityContainer;
			_regionManager = regionManager;
		}

		/// <summary>
		/// Loading the module.
		/// </summary>
		public void Initialize()
		{
			// IPresetRepository and ICustomMethodsService are the Bootstrapper's single instances,
			// so the view model below shares the method list and its pending edits with the Shell.

			// Register the view as an instance so that the Resolve below, and any later one,
			// returns this same view instead of building a new one.
			_container.RegisterInstance(new ControlPanelView(_container.Resolve<ViewModels.ControlPanelViewModel>()));

			// Adds the ControlPanelView to the ControlPanelRegion.

			_regionManager.Regions["ControlPanelRegion"].Add(_container.Resolve<ControlPanelView>());
		}

	}
}
