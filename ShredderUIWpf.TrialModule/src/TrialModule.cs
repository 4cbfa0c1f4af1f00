using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace ShredderUIWpf.TrialModule
{
	/// <summary>
	/// The trial module. Its form and view model are resolved where they are needed (before a
	/// wipe, in About), so loading the module registers nothing.
	/// </summary>
	public class TrialModule : IModule
	{
		IUnityContainer _container;
		IRegionManager _regionManager;

		public TrialModule(IUnityContainer unityContainer, IRegionManager regionManager)
		{
			_container = unityContainer;
			_regionManager = regionManager;
		}

		public void Initialize()
		{
		}
	}
}
