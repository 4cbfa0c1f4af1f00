/*
 * Lists recovery ratings; Unrecoverable takes value zero, followed by Excellent through Bad.
 */
namespace ShredderUIWpf.Common.Model
{
	public enum RecoverStatus
	{
		Unrecoverable,
		Excellent,
		Good,
		Poor,
		Bad
	}
}
