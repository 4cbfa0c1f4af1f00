/*
 * Declares adding and removing blocked disks, each named by a string.
 */
using ShredderUIWpf.Common.Events;

namespace ShredderUIWpf.Common.Services
{
	public interface IBlockerSystemMonitorService
	{
		#region Methods

		void AddBlockedDisk(string disk);

		void RemoveBlockedDisk(string disk);

		#endregion
	}
}
