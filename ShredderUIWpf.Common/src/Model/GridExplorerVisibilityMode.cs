/*
 * Chooses whether both explorer and grid are shown, or only one of them.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum GridExplorerVisibilityMode
	{
		Both,
		ExplorerOnly,
		GridOnly
	}
}
