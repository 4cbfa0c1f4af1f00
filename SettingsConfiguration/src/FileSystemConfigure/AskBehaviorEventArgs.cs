/*
 * Carries a file's extension and attributes to AskBehaviorEvent handlers, which answer through
 * isDo and isRemember.
 */
using System;

using System.IO;

namespace SettingsConfiguration.FileSystemConfigure
{
	public class AskBehaviorEventArgs : EventArgs
	{
		public FileAttributes FileAttributes { get; set; }
		public string FileType { get; set; }

		public bool isRemember { get; set; }
		public bool isDo { get; set; }
	}
}
