/*
 * Prism module whose initialisation resolves the search view from the Unity container and adds it
 * to the region named SearchFilesRegion. The container and region manager come in through the
 * constructor and are only used in that call.
 */
using Unity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using ShredderUIWpf.SearchFilesModule.Views;
using ShredderUIWpf.Common.Events;

namespace ShredderUIWpf.SearchFilesModule
{
    public class SearchFilesModule : IModule
    {

        #region Fields

        private IUnityContainer _container;
        private IRegionManager _regionManager;

        #endregion //Fields

        #region Constructor

        public SearchFilesModule(IUnityContainer unityContainer, IRegionManager regionManager)
        {
            //Dependency Injection...
            this._container = unityContainer;
            this._regionManager = regionManager;
        }

        #endregion //Constructor

        #region IModule Implementation

        //Initializes and Registers instance:
        //-------------------------------------------
        public void Initialize()
        {
            // Resolving the view through the container also builds the view model it takes.
            this._regionManager.Regions["SearchFilesRegion"].Add(_container.Resolve<SearchFilesView>());
        }

        #endregion //IModule Implementation
    }
}
