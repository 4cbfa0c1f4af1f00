/*
 * Lists folder activity states: none, loading, unloading and moving to the shredder.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum FolderInfoState
	{
		None,
		IsLoading,
		IsUnloading,
		IsMovingToShredder
	}
}
