/*
 * Plugs the folder tree into the shell. On initialize it registers the selection-command
 * repository with the container, adds a resolved FoldersView to the shell's "FoldersRegion", and
 * records that region and view in the workspace description. Once the view is registered, it
 * publishes which window parts should be shown.
 */
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FoldersModule.Repositories;
using Unity;
using ShredderUIWpf.FoldersModule.Views;
using Microsoft.Practices.Prism.Regions;

namespace ShredderUIWpf.FoldersModule
{
    public class FoldersModule : BaseModule
    {
        public FoldersModule(IUnityContainer unityContainer, IRegionManager regionManager)
            : base("FoldersModule", unityContainer, regionManager)
        {
        }

        public override void Initialize()
        {
            // This mapping is registered before FoldersView is resolved on the next line, so
            // anything resolved along with the view that asks for ISelectionCommandRepository
            // finds it.
            _container.RegisterType<ISelectionCommandRepository, SelectionCommandRepository>();
            _regionManager.Regions["FoldersRegion"].Add(_container.Resolve<FoldersView>(), "FoldersView");
            _workspace.Regions.Add(new RegionDescriptor("FoldersRegion") { Views = new System.Collections.Generic.List<ViewDescriptor>() { new ViewDescriptor("FoldersView") } });
        }

        public override void AfterViewRegisteredEvent()
        {
            // The main view's visibility follows the explorer-mode setting; the toolbar, accordion
            // and shredding progress are always set visible here.
            _eventAggregator.GetEvent<Common.Events.UpdateWindowUIElementsEvent>()
                .Publish(new WindowUIElementsState() { 
                    ToolbarVisibilityMode = true, 
                    AccordionVisibilityMode = true, 
                    ShreddingProgressVisibilityMode = true,
                    MainViewVisibilityMode = _settings.ExplorerMode
                });
        }

        
    }
}
