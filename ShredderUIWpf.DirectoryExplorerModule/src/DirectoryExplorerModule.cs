/*
 * Prism module that receives a Unity container and region manager through its constructor and
 * keeps them, then on Initialize builds the directory explorer view and places it in the region
 * named "DirectoryExplorerRegion".
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Practices.Prism.Regions;
using ShredderUIWpf.DirectoryExplorerModule.Views;
using ShredderUIWpf.DirectoryExplorerModule.ViewModels;

namespace ShredderUIWpf.DirectoryExplorerModule
{
    public class DirectoryExplorerModule : IModule
    {
        IUnityContainer _container;
        IRegionManager _regionManager;

        public DirectoryExplorerModule(IUnityContainer unityContainer, IRegionManager regionManager)
        {
            this._container = unityContainer;
            this._regionManager = regionManager;
        }


        public void Initialize()
        {
            // Resolving through the container lets Unity build the view's constructor argument,
            // the view model.
            _regionManager.Regions["DirectoryExplorerRegion"].Add(_container.Resolve<DirectoryExplorerView>());
        }
    }
}
