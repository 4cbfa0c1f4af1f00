// Stands in for Prism 4's IModule (Microsoft.Practices.Prism.Modularity).
namespace Microsoft.Practices.Prism.Modularity
{
	public interface IModule
	{
		void Initialize();
	}
}
