/*
 * Holds a file's two selection states, unchecked (zero) or checked.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum FileSelectionState
	{
		Unchecked,
		Checked
	}
}
