using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Services;
using Unity;

namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// A module whose views make up one workspace of the shell, named after the module. Initialize
    /// fills _workspace with the views it adds to the regions. When ViewManagerService asks for
    /// this name, the workspace's views are activated and AfterViewRegisteredEvent runs.
    /// </summary>
    public abstract class BaseModule : IModule
    {
        protected readonly IUnityContainer _container;
        protected readonly IRegionManager _regionManager;
        protected readonly IEventAggregator _eventAggregator;
        protected readonly WorkspaceDescriptor _workspace;
        protected readonly WindowUISettings _settings;

        protected BaseModule(string moduleName, IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = container.Resolve<IEventAggregator>();
            _settings = container.Resolve<IWindowUISettings>() as WindowUISettings;
            _workspace = new WorkspaceDescriptor(moduleName);
            _eventAggregator.GetEvent<ViewRequestedEvent>().Subscribe(OnViewRequestedEventExecuted);
        }

        public abstract void Initialize();

        /// <summary>
        /// Runs after this module's views have been brought forward.
        /// </summary>
        public abstract void AfterViewRegisteredEvent();

        private void OnViewRequestedEventExecuted(string workspaceName)
        {
            if (workspaceName != _workspace.Name)
            {
                return;
            }
            _container.Resolve<IModuleServices>().ActivateView(_workspace);
            AfterViewRegisteredEvent();
        }
    }
}
