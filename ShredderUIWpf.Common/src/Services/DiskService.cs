/*
 * Lists local fixed and removable drives through a WMI query, and runs a background thread that
 * polls them each second and raises OnDeviceAdded or OnDeviceRemoved with the drive name minus its
 * trailing backslash. The constructor records the drives already present in _disks, so only later
 * changes raise events. _disks is shared by StartWatcher and the poll thread. The last good WMI
 * result stands in when a query fails. ConvertPhysicalPathToLogical maps a device path, as
 * QueryDosDevice reports it, back to a drive letter.
 */
namespace ShredderUIWpf.Common.Services
{
	using log4net;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Management;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Text;
	using System.Threading;
	using System.Windows;
	
	public class DiskService : IDiskService
	{
		private bool _isWatchingRun;
		private Thread _watcher;
		private ManagementEventWatcher mwe_creation;
		private ManagementEventWatcher mwe_deletion;
		
		[DllImport("kernel32", SetLastError=false)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern int SetErrorMode([MarshalAs(UnmanagedType.I4)] int newMode);
		
		[DllImport("kernel32.dll")]
		private static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);
		
		/// <summary>
		/// Keyed by drive root as DriveInfo.Name gives it, such as "E:\". Entries for drives that
		/// left stay, marked not alive, so a return raises Added again.
		/// </summary>
		private readonly Dictionary<string, DiskService.DriveDetails> _disks = new Dictionary<string, DiskService.DriveDetails>();
		private IEnumerable<string> _lastSuccessDiskScanResult = new List<string>();
		
		public DiskService()
		{
			this.StartWatcher();
			SetErrorMode(1);
		}
		
		/// <summary>
		/// Drops "A:\", drives not ready, types other than fixed or removable, and drives whose
		/// root QueryDosDevice maps to another path; a drive that throws during these checks is
		/// skipped.
		/// </summary>
		public List<DriveInfo> GetDisks()
		{
			List<DriveInfo> result = new List<DriveInfo>();
			foreach (string disk in this.RetrieveDisks()) {
				DriveInfo driveInfo = new DriveInfo(disk);
				try {
					// Example: a drive "X:\" whose target is "\??\C:\Data" resolves to "C:\Data",
					// which does not equal "X:\", so it is left out.
					if (!(driveInfo.Name == "A:\\") && driveInfo.IsReady && (driveInfo.DriveType == DriveType.Fixed || driveInfo.DriveType == DriveType.Removable) && string.Compare(driveInfo.RootDirectory.ToString(), GetRealPath(driveInfo.RootDirectory.ToString()), true) == 0) {
						result.Add(driveInfo);
					}
				} catch {
				}
			}
			return result;
		}
		
		/// <summary>
		/// Example: with "C:\" backed by "\Device\HarddiskVolume2",
		/// "\Device\HarddiskVolume2\Users\a.txt" becomes "C:\Users\a.txt"; a path that no drive
		/// matches comes back unchanged.
		/// </summary>
		public string ConvertPhysicalPathToLogical(string physicalPath)
		{
			foreach (string disk in this.RetrieveDisks()) {
				DriveInfo driveInfo = new DriveInfo(disk);
				try {
					if (driveInfo.IsReady && (driveInfo.DriveType == DriveType.Fixed || driveInfo.DriveType == DriveType.Removable)) {
						string diskPhysicalPath = this.GetPhysicalPath(driveInfo.RootDirectory.ToString());
						// The device name must end where a path segment ends, so volume one does
						// not take volume ten's paths.
						if ((physicalPath + "\\").StartsWith(diskPhysicalPath + "\\")) {
							return physicalPath.Replace(diskPhysicalPath, driveInfo.Name.Replace("\\", ""));
						}
					}
				} catch {
				}
			}
			return physicalPath;
		}
		
		/// <summary>
		/// The entries recorded here are alive and already updated, so drives present at start
		/// raise no Added event; a call while the watcher runs does nothing.
		/// </summary>
		public void StartWatcher()
		{
			if (this._isWatchingRun) {
				return;
			}
			this._disks.Clear();
			foreach (DriveInfo driveInfo in this.GetDisks()) {
				if (!this._disks.ContainsKey(driveInfo.Name)) {
					this._disks.Add(driveInfo.Name, new DiskService.DriveDetails {
						IsAlive = true,
						IsUpdated = true
					});
				}
			}
			this._watcher = new Thread(new ThreadStart(this.Watcher));
			this._isWatchingRun = true;
			this._watcher.Start();
		}
		
		public void StopWatcher()
		{
			// Only clears the flag; the loop ends after its current pass and sleep, and the thread
			// is not joined. A thread that a later StartWatcher has replaced ends there too.
			this._isWatchingRun = false;
		}
		
		private IEnumerable<string> RetrieveDisks()
		{
			IEnumerable<string> disksInternal;
			try {
				// The lazy query is run here, so a WMI failure reaches the catch and the last
				// good result is a list, not the query.
				disksInternal = DiskService.GetDisksInternal().ToList();
				this._lastSuccessDiskScanResult = disksInternal;
			} catch (Exception ex) {
				DiskService._log.Error(ex);
				disksInternal = this._lastSuccessDiskScanResult;
			}
			return disksInternal;
		}
		
		/// <summary>
		/// The query is sent only when the sequence is enumerated; it yields each matching disk's
		/// Name, a drive letter and colon.
		/// </summary>
		private static IEnumerable<string> GetDisksInternal()
		{
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_LogicalDisk WHERE (MediaType is NULL OR MediaType = 11 OR MediaType = 12) AND (DriveType = 2 OR DriveType = 3)"))) {
				using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = searcher.Get().GetEnumerator()) {
					while (enumerator.MoveNext()) {
						ManagementBaseObject current = enumerator.Current;
						yield return (string)current.GetPropertyValue("Name");
					}
				}
			}
		}
		
		private string GetPhysicalPath(string path)
		{
			StringBuilder stringBuilder = new StringBuilder(250);
			DiskService.QueryDosDevice(Path.GetPathRoot(path).Replace("\\", ""), stringBuilder, 250);
			return stringBuilder.ToString();
		}
		
		/// <summary>
		/// A target starting with "\??\" gives that target minus its four-character prefix, joined
		/// with the rest of the path; other paths come back as given.
		/// </summary>
		private static string GetRealPath(string path)
		{
			StringBuilder stringBuilder = new StringBuilder(250);
			DiskService.QueryDosDevice(Path.GetPathRoot(path).Replace("\\", ""), stringBuilder, 250);
			if (stringBuilder.ToString().Contains("\\??\\")) {
				path = Path.Combine(stringBuilder.ToString().Remove(0, 4), path.Replace(Path.GetPathRoot(path), ""));
			}
			return path;
		}
		
		/// <summary>
		/// Each pass marks every entry not updated, then marks it updated again, except a live
		/// drive that has vanished, which becomes not alive and stays not updated. New or returning
		/// drives are then marked alive and not updated. Entries still not updated raise Added if
		/// alive and Removed if not, so each change raises one event, on this thread. The loop
		/// stops once this is no longer the _watcher thread, which lets a later StartWatcher
		/// replace it.
		/// </summary>
		protected void Watcher()
		{
			while (this._isWatchingRun && this._watcher == Thread.CurrentThread) {
				foreach (string key in this._disks.Keys) {
					this._disks[key].IsUpdated = false;
				}
				List<DriveInfo> disks = this.GetDisks();
				foreach (string key in this._disks.Keys) {
					// Captures key in a lambda that FirstOrDefault runs at once, so the loop
					// variable is read before it changes.
					DriveInfo driveInfo = disks.FirstOrDefault((DriveInfo d) => d.Name == key);
					this._disks[key].IsUpdated = true;
					if (driveInfo == null && this._disks[key].IsAlive) {
						this._disks[key].IsAlive = false;
						this._disks[key].IsUpdated = false;
					}
				}
				foreach (DriveInfo driveInfo in disks) {
					if (!this._disks.ContainsKey(driveInfo.Name)) {
						this._disks.Add(driveInfo.Name, new DiskService.DriveDetails {
							IsAlive = true,
							IsUpdated = false
						});
					} else if (!this._disks[driveInfo.Name].IsAlive) {
						this._disks[driveInfo.Name].IsAlive = true;
						this._disks[driveInfo.Name].IsUpdated = false;
					}
				}
				foreach (string key in this._disks.Keys) {
					if (!this._disks[key].IsUpdated) {
						if (this._disks[key].IsAlive) {
							// Drops the trailing backslash, so "E:\" is raised as "E:".
							this.OnDeviceAdded(key.Remove(key.Length - 1));
						} else {
							this.OnDeviceRemoved(key.Remove(key.Length - 1));
						}
					}
				}
				Thread.Sleep(1000);
			}
		}
		
		/// <summary>
		/// The empty handlers let the poll loop raise events with no subscribers.
		/// </summary>
		public event DeviceChangedDelegate OnDeviceAdded = delegate(string s) {
		};
		
		public event DeviceChangedDelegate OnDeviceRemoved = delegate(string s) {
		};
		
		private static readonly ILog _log = LogManager.GetLogger(typeof(DiskService));
		
		/// <summary>
		/// IsAlive tells whether the drive was present on the last pass; IsUpdated false marks a
		/// change not yet raised.
		/// </summary>
		private class DriveDetails
		{
			public bool IsAlive { get; set; }
			
			public bool IsUpdated { get; set; }
		}
	}
}
