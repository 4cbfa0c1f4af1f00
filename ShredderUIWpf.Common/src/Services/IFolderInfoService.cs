/*
 * Declares building folder and file infos from paths, filling a parent's subfolders, and
 * refreshing a folder recursively or lazily. It also lists local disks and disk infos, gathers
 * selected subfiles, and unwinds a folder to its parent from a root, either by object or by path.
 */
using System;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Services
{
	public interface IFolderInfoService
	{
		#region Methods

		Model.ObservableList<Model.FolderInfo> GetSubFoldersInfoByPath(String path);

		Model.FolderInfo GetFolderInfoByPath(String path);

		void FillSubFoldersInfoByFolderInfo(Model.FolderInfo parent);

		/// <summary>
		/// The result pairs two sequences of disk pieces in one tuple.
		/// </summary>
		Tuple<IEnumerable<Model.DiskPiece>, IEnumerable<Model.DiskPiece>>
			RefreshFolderRecursiveWithRest(Model.FolderInfo parent, Boolean isRecursive, Boolean isLazy);

		IEnumerable<String> GetLocalDisks();

		Model.FileInfo GetFileInfoByPath(String path);

		Model.ObservableList<Model.DiskInfo> GetDiskInfos();

		Model.ObservableList<Model.DiskPiece> GetSelectedSubFiles(Model.FolderInfo folderInfo);

		Model.FolderInfo UnwindFolderToParent(Model.FolderInfo root, Model.FolderInfo fi);

		Model.FolderInfo UnwindFolderToParentByPath(Model.FolderInfo root, String pathToFolder);

		Model.FolderInfo FakeFolderInfo { get; }

		#endregion

	}
}
