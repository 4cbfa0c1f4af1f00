/*
 * Places the three notification views into named shell regions when Prism initializes this module.
 * Unity builds each view and injects the view model its constructor asks for.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using ShredderUIWpf.NotificationIcon.Views;

namespace ShredderUIWpf.NotificationIcon
{
    public class NotificationIconModule : IModule
    {
        private IUnityContainer _container;
        private IRegionManager _regionManager;

        public NotificationIconModule(IUnityContainer unityContainer, IRegionManager regionManager)
        {
            _container = unityContainer;
            _regionManager = regionManager;
        }

        #region IModule Members

        public void Initialize()
        {
            // Each named region must already be registered with the region manager before
            // Initialize runs.
            _regionManager.Regions["MiniNotificationRegion"].Add(_container.Resolve<MiniNotificationIconView>());
            _regionManager.Regions["MicroNotificationRegion"].Add(_container.Resolve<MicroNotificationIconView>());

	    _regionManager.Regions["NotificationRegion"].Add(_container.Resolve<NotificationView>());
        }

        #endregion
    }
}
