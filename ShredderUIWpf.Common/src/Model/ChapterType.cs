/*
 * Lists file categories for grouping files by kind, from All to Other.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum ChapterType
	{
		All,
		Videos,
		Audios,
		Images,
		Documents,
		Archives,
		Web,
		Other
	}
}
