using log4net;
using System;
using System.Linq;
using System.IO;

namespace ShredderUIWpf.Common.Helpers {
	public static class FileSystemHelper {

		private static ILog _log = LogManager.GetLogger(typeof(FileSystemHelper));
		
		//Check how much used space we have
		public static long GetDriveUsedSize(string path) {
			long totalSize = 0;
			try {
				// Matches the root from Path.GetPathRoot, e.g. "C:\\", in any case, as Windows
				// names drives; when nothing matches, drive is null and the exception is logged.
				DriveInfo drive = DriveInfo.GetDrives().FirstOrDefault(d => string.Equals(d.RootDirectory.ToString(), Path.GetPathRoot(path), StringComparison.OrdinalIgnoreCase));
                // Used space is total minus the space free to the current user, so quotas can make
                // this larger than the bytes really in use.
                totalSize = drive.TotalSize - drive.AvailableFreeSpace;
			}
			catch (Exception ex) {
				_log.Error(ex.Message);
			}

			// Returns 0 on any failure, which looks the same as an empty drive.
			return totalSize;
		}

		

	}

		
}  //end of root namespace
