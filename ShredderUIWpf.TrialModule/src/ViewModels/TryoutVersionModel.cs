using Microsoft.Practices.Prism.ViewModel;

namespace ShredderUIWpf.TrialModule.ViewModels
{
	/// <summary>
	/// The About window's data context in the trial version; the window binds nothing from it.
	/// </summary>
	public class TryoutVersionModel : NotificationObject
	{
	}
}
