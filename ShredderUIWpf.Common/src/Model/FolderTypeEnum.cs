/*
 * Lists the kinds of folder node: plain folder, disk, root or text link.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum FolderTypeEnum
	{
		Folder,
		Disk,
		Root,
		TextLink
	}
}
