using Microsoft.Practices.Prism.Modularity;

namespace ShredderUIWpf.UnderConstructionModule
{
	/// <summary>
	/// Catalog entry for chapters that have no view yet; it adds nothing to the shell.
	/// </summary>
	public class UnderConstructionModule : IModule
	{
		public void Initialize()
		{
		}
	}
}
