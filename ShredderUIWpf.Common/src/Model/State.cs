/*
 * Lists three states, initial, recovered or error, with Initial as zero.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum State
	{
		Initial,
		Recovered,
		Error
	}
}
