/*
 * Adds a module that puts the files-shredding progress screen into the application. Initialize
 * first registers one shared wipe service in the Unity container and only then resolves the view.
 * It then adds the view to the "FilesShreddingProgressRegion" region and records the same region
 * and view names in the workspace's region list.
 */
using Microsoft.Practices.Prism.Regions;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Services;
using Unity;
using ShredderUIWpf.FilesShreddingProgressModule.Views;

namespace ShredderUIWpf.FilesShreddingProgressModule
{
    public class FilesShreddingProgressModule : BaseModule
    {
        public FilesShreddingProgressModule(IUnityContainer unityContainer, IRegionManager regionManager)
            : base("FilesShreddingProgressModule", unityContainer, regionManager)
        {
        }

        public override void Initialize()
        {
            // The view model below needs the wipe service; one serves the module.
            _container.RegisterSingleton<IWipeService, WipeService>();

            // These region and view names must match the ones recorded in the descriptor below.
            _regionManager.Regions["FilesShreddingProgressRegion"].Add(
                _container.Resolve<FilesShreddingProgressView>(), "FilesShreddingProgressView");

            _workspace.Regions.Add(
                new RegionDescriptor("FilesShreddingProgressRegion")
                    {
                        Views = new System.Collections.Generic.List<ViewDescriptor>
                            {
                                new ViewDescriptor("FilesShreddingProgressView")
                            }
                    });
        }

        public override void AfterViewRegisteredEvent()
        {
        }
    }
}
