// Stands in for Prism 4's IModuleCatalog (Microsoft.Practices.Prism.Modularity): what the
// bootstrapper's CreateModuleCatalog gives back.
namespace Microsoft.Practices.Prism.Modularity
{
	public interface IModuleCatalog
	{
	}
}
