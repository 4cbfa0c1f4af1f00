/*
 * Plugs the free-disk-space wipe screens into the shell. Initialize registers the selection
 * repository, resolves the explorer and shredding views from the container, and adds them to
 * FoldersRegion and FilesShreddingProgressRegion under their view names. It then records the same
 * region-to-view pairs in the workspace inherited from BaseModule. AfterViewRegisteredEvent
 * publishes the window layout this screen uses.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Unity;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FreeDiskSpaceModule.Repositories;
using ShredderUIWpf.FreeDiskSpaceModule.Views;

namespace ShredderUIWpf.FreeDiskSpaceModule
{
    public class FreeDiskSpaceModule : BaseModule
    {
        /// <summary>
        /// Passes the module name, container and region manager to BaseModule; the _container,
        /// _regionManager, _workspace and _eventAggregator fields used below are inherited from it.
        /// </summary>
        public FreeDiskSpaceModule(IUnityContainer container, IRegionManager regionManager)
            : base("FreeDiskSpaceModule", container, regionManager)
        {
        }

        #region IModule Members

        public override void Initialize()
        {
            // The explorer view model takes an ISelectionCommandRepository, so it is registered first.
            _container.RegisterType<ISelectionCommandRepository, SelectionCommandRepository>();

            // Resolving the explorer view also runs its constructor, which hands the view to its
            // view model and binds the file list to the view model's collection.
            var freeDiskSpaceExplorerView = _container.Resolve<FreeDiskSpaceExplorerView>();
            _regionManager.Regions["FoldersRegion"].Add(freeDiskSpaceExplorerView, "FreeDiskSpaceExplorerView");

            var freeDiskSpaceShreddingView = _container.Resolve<FreeDiskSpaceShreddingView>();
            _regionManager.Regions["FilesShreddingProgressRegion"].Add(freeDiskSpaceShreddingView, "FreeDiskSpaceShreddingView");

            // These descriptors repeat the region keys and view names that were passed to Add
            // above.
            _workspace.Regions.Add(new RegionDescriptor("FoldersRegion") { Views = new List<ViewDescriptor> { new ViewDescriptor("FreeDiskSpaceExplorerView") } });
            _workspace.Regions.Add(new RegionDescriptor("FilesShreddingProgressRegion") { Views = new List<ViewDescriptor> { new ViewDescriptor("FreeDiskSpaceShreddingView") } });
        }

        public override void AfterViewRegisteredEvent()
        {
            // Turns on the toolbar, accordion and shredding progress, and sets the main view to
            // GridOnly mode.
            _eventAggregator.GetEvent<UpdateWindowUIElementsEvent>().Publish(new WindowUIElementsState
                                                                                 {
                                                                                     ToolbarVisibilityMode = true,
                                                                                     AccordionVisibilityMode = true,
                                                                                     ShreddingProgressVisibilityMode = true,
                                                                                     MainViewVisibilityMode = GridExplorerVisibilityMode.GridOnly
                                                                                 });
        }

        #endregion
    }
}
