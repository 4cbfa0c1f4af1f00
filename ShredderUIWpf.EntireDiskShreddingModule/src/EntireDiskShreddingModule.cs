/*
 * Registers this module's selection-command repository and views with the Unity container and
 * Prism region manager, then records which view sits in which region in the workspace inherited
 * from BaseModule. AfterViewRegisteredEvent then publishes the window layout this module asks for:
 * toolbar, accordion and shredding progress shown, and the main view as a grid only.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Unity;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.EntireDiskShreddingModule.Repositories;
using ShredderUIWpf.EntireDiskShreddingModule.Views;

namespace ShredderUIWpf.EntireDiskShreddingModule
{
    public class EntireDiskShreddingModule : BaseModule
    {
        /// <summary>
        /// Passes the module's name to BaseModule with the container and region manager, which this
        /// class then reaches through the inherited _container and _regionManager fields.
        /// </summary>
        public EntireDiskShreddingModule(IUnityContainer container, IRegionManager regionManager)
            : base("EntireDiskShreddingModule", container, regionManager)
        {
        }

        #region IModule Members

        public override void Initialize()
        {
            // Must come before the Resolve calls below, because the explorer view's view model
            // takes an ISelectionCommandRepository in its constructor.
            _container.RegisterType<ISelectionCommandRepository, SelectionCommandRepository>();

            var entireDiskSpaceExplorerView = _container.Resolve<EntireDiskSpaceExplorerView>();
            // The second argument names the view inside the region. The ViewDescriptor below uses
            // the same string, so the two must change together.
            _regionManager.Regions["FoldersRegion"].Add(entireDiskSpaceExplorerView, "EntireDiskSpaceExplorerView");

            var entireDiskSpaceShreddingView = _container.Resolve<EntireDiskSpaceShreddingView>();
            _regionManager.Regions["FilesShreddingProgressRegion"].Add(entireDiskSpaceShreddingView, "EntireDiskSpaceShreddingView");

            // build the workspace with references to all the views contained in this Module
            _workspace.Regions.Add(new RegionDescriptor("FoldersRegion") { Views = new List<ViewDescriptor> { new ViewDescriptor("EntireDiskSpaceExplorerView") } });
            _workspace.Regions.Add(new RegionDescriptor("FilesShreddingProgressRegion") { Views = new List<ViewDescriptor> { new ViewDescriptor("EntireDiskSpaceShreddingView") } });
        }

        public override void AfterViewRegisteredEvent()
        {
            // The main view is set to grid only, with no explorer part.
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
