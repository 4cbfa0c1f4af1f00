/*
 * Declares a file system cache that exposes a My Computer node and a root list, with select,
 * deselect and invert over everything plus per-item processing, where single items or all files
 * can optionally be deselected.
 */
using System;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Args;

namespace ShredderUIWpf.Common.Services
{
	public interface IFileSystemCacheService
	{

		FolderInfo MyComputer { get; }

		ObservableList<FolderInfo> Root { get; }

		void InvertAll();

		void SelectAll();

		void DeselectAll();

		void ProcessItem(FolderInfo item);

		void ProcessSingleItem(FolderInfo item, Boolean deselect = false);

		void ProcessAllFiles(FolderInfo item, Boolean deselect = false);
	}
}
