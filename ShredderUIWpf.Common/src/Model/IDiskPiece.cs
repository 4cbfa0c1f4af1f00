/*
 * Declares one read-write DiskPiece property for types that carry a disk piece.
 */
namespace ShredderUIWpf.Common.Model
{
	public interface IDiskPiece
	{
		DiskPiece DiskPiece { get; set; }
	}
}
