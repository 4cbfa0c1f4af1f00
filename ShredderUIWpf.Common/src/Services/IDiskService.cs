/*
 * Declares listing drives, starting and stopping a watcher, raising events with a device name when
 * one is added or removed, and converting a physical path to a logical one.
 */
using System.Collections.Generic;
using DriveInfo = System.IO.DriveInfo;

namespace ShredderUIWpf.Common.Services
{
	public delegate void DeviceChangedDelegate(string deviceName);
	
	public interface IDiskService
	{

		#region Methods
		
		List<DriveInfo> GetDisks();

		event DeviceChangedDelegate OnDeviceAdded;
		event DeviceChangedDelegate OnDeviceRemoved;

		void StartWatcher();
		void StopWatcher();

		string ConvertPhysicalPathToLogical(string path);
		#endregion

	}
}
