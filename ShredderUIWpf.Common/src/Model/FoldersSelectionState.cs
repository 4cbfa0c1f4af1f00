/*
 * Lists folder check states: unchecked, all checked, or any checked.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum FoldersSelectionState
	{
		Unchecked,
		CheckedAll,
		CheckedAny
	}
}
