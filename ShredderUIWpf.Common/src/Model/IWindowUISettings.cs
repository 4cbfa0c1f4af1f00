/*
 * Declares settings that expose the selected main window view for reading and writing.
 */
namespace ShredderUIWpf.Common.Model
{
	public interface IWindowUISettings
	{
		MainWindowViews SelectedView { get; set; }
	}
}
