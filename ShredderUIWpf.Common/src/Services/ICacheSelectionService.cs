using System;
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;
using Unity;

namespace ShredderUIWpf.Common.Services
{
	/// <summary>
	/// Queued selection task; fireEvent controls whether selection change notifications are raised.
	/// </summary>
	public delegate void CacheSelectionTaskDelegate(TaskDescriptor dscr, Boolean fireEvent);

	public interface ICacheSelectionService
	{
		#region Methods

		/// <summary>
		/// This call turns to FSCache eventually so only FolderInfo shoud be passed as suitable for this purpose parameter.
		/// </summary>
		void ProcessFolderInfoChanges(FolderInfo folderInfo, Boolean fireEvent, Boolean singlefile, Boolean deselect = false);

		/// <summary>
		/// When deselect is true, all files of the folder are cleared; otherwise they are all
		/// selected.
		/// </summary>
		void ProcessFolderInfoAllFilesSelected(FolderInfo folderInfo, Boolean deselect);

		/// <summary>
		/// Applies to every folder in the list; fireEvent controls notifications.
		/// </summary>
		void SelectFolderInfoEntirely(List<FolderInfo> folders, Boolean fireEvent);

		void DeselectFolderInfoEntirely(List<FolderInfo> folders, Boolean fireEvent);

		void InvertFolderInfoEntirely(List<FolderInfo> folders, Boolean fireEvent);

		#endregion
	}
}
