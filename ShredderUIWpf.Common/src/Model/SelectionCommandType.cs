/*
 * Lists selection commands: select all, uncheck all, invert all, and Choise.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum SelectionCommandType
	{
		SelectAll,
		UncheckAll,
		InvertAll,
		Choise
	}
}
