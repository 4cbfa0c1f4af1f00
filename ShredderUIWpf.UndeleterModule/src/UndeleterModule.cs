/*
 * Prism module that plugs the undeleter views into the shell. Initialize registers the selection
 * command repository with the Unity container and resolves the recovering progress view and the
 * explorer view. It adds each view under a fixed name to its own region and records matching
 * region descriptors in _workspace. AfterViewRegisteredEvent then publishes a window state that
 * shows the toolbar, the accordion and the progress area.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Practices.Prism.Regions;
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.UndeleterModule.Repositories;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.UndeleterModule.Views;
using ShredderUIWpf.Common.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.UndeleterModule
{
    public class UndeleterModule : BaseModule
    {
        public UndeleterModule(IUnityContainer unityContainer, IRegionManager regionManager)
            : base("UndeleterModule", unityContainer, regionManager)
        {
        }

        public override void Initialize()
        {
            // Registering first lets any view resolved below that depends on
            // ISelectionCommandRepository be constructed.
            _container.RegisterType<ISelectionCommandRepository, SelectionCommandRepository>();
            // Both regions must already exist in the region manager when Initialize runs, since
            // they are looked up by name.
            this._regionManager.Regions["FilesShreddingProgressRegion"].Add(
                _container.Resolve<UndeleterRecoveringProgressView>(),
                "UndeleterRecoveringProgressView");

            this._regionManager.Regions["FoldersRegion"].Add(
                _container.Resolve<UndeleterExplorerView>(),
                "UndeleterExplorerView");

            // The descriptor names must match the region names and the view names passed to Add
            // above.
            this._workspace.Regions.Add(
                new RegionDescriptor("FilesShreddingProgressRegion")
                {
                    Views = new List<ViewDescriptor>
                    {
                        new ViewDescriptor("UndeleterRecoveringProgressView"),
                    }
                }
            );

            this._workspace.Regions.Add(
                new RegionDescriptor("FoldersRegion")
                {
                    Views = new List<ViewDescriptor>
                    {
                        new ViewDescriptor("UndeleterExplorerView"),
                    }
                }
            );

         
        }

        public override void AfterViewRegisteredEvent()
        { 
            _eventAggregator.GetEvent<UpdateWindowUIElementsEvent>().Publish(
                new WindowUIElementsState
                {
                    ToolbarVisibilityMode = true,
                    AccordionVisibilityMode = true,
                    ShreddingProgressVisibilityMode = true,
                    MainViewVisibilityMode = GridExplorerVisibilityMode.Both
                }
            );
        }
    }
}
