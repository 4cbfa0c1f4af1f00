using Microsoft.Practices.Prism.Modularity;

namespace ShredderUIWpf.SettingsModule
{
	/// <summary>
	/// The settings dialog is resolved and shown by the shell's menu; the module adds no view to a
	/// region.
	/// </summary>
	public class SettingsModule : IModule
	{
		public void Initialize()
		{
		}
	}
}
