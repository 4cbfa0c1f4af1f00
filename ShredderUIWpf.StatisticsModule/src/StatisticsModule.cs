/*
 * Prism module for the statistics panel: Initialize has Unity build a StatisticsView, whose
 * constructor receives a StatisticsViewModel, and adds that view to the region named
 * StatisticsRegion.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using ShredderUIWpf.StatisticsModule.Views;

namespace ShredderUIWpf.StatisticsModule
{
    public class StatisticsModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public StatisticsModule(IUnityContainer unityContainer, IRegionManager regionManager)
        {
            _container = unityContainer;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            _regionManager.Regions["StatisticsRegion"].Add(_container.Resolve<StatisticsView>());
        }
    }
}
