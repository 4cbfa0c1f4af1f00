/*
 * Switches the Prism regions of a workspace to the views the workspace lists, using a region
 * manager resolved once from the Unity container at construction.
 */
using Microsoft.Practices.Prism.Regions;
using Unity;
using ShredderUIWpf.Common.Interfaces;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
	public class ModuleServices : IModuleServices
	{
	    readonly IUnityContainer m_Container;
		readonly IRegionManager m_RegionManager;

		#region Constructors
        public ModuleServices(IUnityContainer container)
        {
            m_Container = container;
			m_RegionManager = m_Container.Resolve<IRegionManager>();
        }
        #endregion

	    public void ActivateView(WorkspaceDescriptor workspace)
		{
			foreach (RegionDescriptor regionDescriptor in workspace.Regions)
			{
				IRegion region = m_RegionManager.Regions[regionDescriptor.Name];
				// Every view in the region is deactivated first, so afterwards only the views the
				// descriptor names are active.
				foreach (object view in region.Views)
				{
					region.Deactivate(view);
				}
				foreach (ViewDescriptor viewDescriptor in regionDescriptor.Views)
				{
					object view = region.GetView(viewDescriptor.Name);
					region.Activate(view);
				}
			}
		}
	}
}
