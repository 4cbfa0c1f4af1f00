/*
 * Declares a view model that holds the active workspace name and a Unity container.
 */
namespace ShredderUIWpf.Common.Interfaces
{
	public interface INavigatorViewModel
	{
		string ActiveWorkspace { get; set; }
		Unity.IUnityContainer Container { get; set; }
	}
}
