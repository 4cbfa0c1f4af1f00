/*
 * Carries a disk, whether it is selected, and whether to fire an event, which the constructor
 * turns on by default.
 */
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Args
{
	public class MarkDiskArg
	{
		public DiskInfo Disk { get; set; }

		public bool IsSelected { get; set; }

		public bool FireEvent { get; set; }

		public MarkDiskArg()
		{
			FireEvent = true;
		}
	}
}
