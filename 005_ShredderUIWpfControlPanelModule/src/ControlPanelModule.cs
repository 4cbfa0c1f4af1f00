using ShredderUIWpf.ControlPanelModule.Repositories;
using ShredderUIWpf.ControlPanelModule.Services;
using ShredderUIWpf.ControlPanelModule.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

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
			// Register the services first, because resolving ControlPanelViewModel below may need
			// them.
			_container.RegisterType<IPresetRepository, PresetRepository>();
			_container.RegisterType<ICustomMethodsService, CustomMethodsService>();
			
			// Register the view as an instance so that the Resolve below, and any later one,
			// returns this same view instead of building a new one.
			_container.RegisterInstance(new ControlPanelView(_container.Resolve<ViewModels.ControlPanelViewModel>()));

			// Adds the ControlPanelView to the ControlPanelRegion.

			_regionManager.Regions["ControlPanelRegion"].Add(_container.Resolve<ControlPanelView>());
		}

	}
}
