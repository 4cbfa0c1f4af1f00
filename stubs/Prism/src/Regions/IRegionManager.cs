// Stands in for Prism 4's IRegionManager (Microsoft.Practices.Prism.Regions). Asking for a region
// the shell does not have throws KeyNotFoundException, as in Prism 4.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
	public interface IRegionManager
	{
		IDictionary<string, IRegion> Regions { get; }
	}
}
