using System.ServiceModel;
using SettingsConfiguration.Interop;

namespace ShredderUIWpf.Interproc
{
	/// <summary>
	/// The secondary start's end of the command channel; its one endpoint is in App.config.
	/// </summary>
	public class ShredderClient : ClientBase<IShredderCommandService>, IShredderCommandService
	{
		public void ExecuteCommand(string file)
		{
			Channel.ExecuteCommand(file);
		}
	}
}
