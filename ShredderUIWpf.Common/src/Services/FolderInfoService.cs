/*
 * Builds and maintains an in-memory tree of FolderInfo and FileInfo nodes that mirrors folders and
 * files on disk, and lists the drives. GetFolderInfo and GetSubFoldersInfoByPath read folders,
 * filtering each entry through the forbidden-path service. RefreshFolderInternal compares a
 * folder's children with the disk, applies the changes under the lists' SyncRoot locks and adds
 * placeholder children as expanders. GetSelectedSubFiles walks the same locked lists to collect
 * what is ticked. UnwindFolderToParentByPath loads the tree level by level down to a path. Most
 * read failures are logged and become null or empty results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Helpers;
using ShredderUIWpf.Common.Interfaces;
using ShredderUIWpf.Common.Model;
using System.Diagnostics;
using FileInfo=ShredderUIWpf.Common.Model.FileInfo;

namespace ShredderUIWpf.Common.Services
{
	public class FolderInfoService : IFolderInfoService 
    {
        private readonly IDiskService _diskService;
        /// <summary>
        /// Every directory and file entry is checked with IsSuitable before it is read, and
        /// rejected entries are skipped silently.
        /// </summary>
        private readonly IForbiddenPathesService _forbiddenPathesService;

	    readonly Dictionary<string, FolderInfo> _cachedFolderInfos = new Dictionary<string, FolderInfo>();
        readonly ILog _log = LogManager.GetLogger(typeof(FolderInfoService));

	    /// <summary>
	    /// Placeholder child put into a folder that has subfolders but has not been loaded yet, so
	    /// the tree can show an expander. It is removed again on refresh. Each folder gets its own
	    /// placeholder, so one folder's selection never reaches another; having no path, each one
	    /// equals this instance, which finds it for removal.
	    /// </summary>
	    readonly FolderInfo _fakeFolderInfo = new FolderInfo();

	    public FolderInfoService(IDiskService diskService, IForbiddenPathesService forbiddenPathesService)
		{
		    _diskService = diskService;
		    _forbiddenPathesService = forbiddenPathesService;
	    }
		
		/// <summary>
		/// Wraps GetFolderInfo so that any failure, such as a missing or unreadable path, is logged
		/// at Info level and returns null instead of throwing.
		/// </summary>
		public FolderInfo GetFolderInfoByPath(string path)
        {
			FolderInfo result = null;

			try
			{
			    result = GetFolderInfo(path);
			}
			catch (Exception e)
			{
				_log.Info(e);
			}

			return result;
		}

		private FolderInfo GetFolderInfo(string path)
		{
            // The caption falls back to the whole path when the path has no last segment. C:\
            // gives an empty file name, so its caption is C:\, while C:\Temp gives Temp.
            DirectoryInfo fi = new DirectoryInfo(path);
            FolderInfo result = new FolderInfo
                                    {
                                        Date = fi.LastWriteTime,
                                        DateCreated = fi.CreationTime,
                                        Path = path,
                                        Caption = String.IsNullOrEmpty(System.IO.Path.GetFileName(path)) ? path : System.IO.Path.GetFileName(path),
                                        Properties = GetDirectoryPropertiesByPath(path),
                                    };

		    // Files are loaded eagerly, so building a folder always reads its file list. Whether
		    // those files start selected depends on the FoldersSelectionState the new object has
		    // at this moment.
		    result.SubFiles = GetFileInfosByPath(result);
            foreach (FileInfo fileInfo in result.SubFiles)
            {
                fileInfo.Parent = result;
            }
        
            return result;
		}

        /// <summary>
        /// Walk folder and enumerate all selected files
        /// </summary>
        /// <param name="folderInfo"></param>
        /// <returns></returns>
        public ObservableList<DiskPiece> GetSelectedSubFiles(FolderInfo folderInfo)
        {
            ObservableList<DiskPiece> result = new ObservableList<DiskPiece>();

            // CheckedAll adds the folder itself as one entry and does not descend into it.
            // CheckedAny adds the selected files plus whatever each subfolder yields. Any other
            // state yields an empty list. For example, a CheckedAny folder with one ticked file
            // and one fully ticked subfolder returns two entries.
            switch (folderInfo.FoldersSelectionState)
            {
                case FoldersSelectionState.CheckedAll:
                {
                    result.Add(folderInfo);
                }
                break;

                case FoldersSelectionState.CheckedAny:
                {
                    if (folderInfo.SubFiles != null)
                    {
                        // Enumeration runs under the list's SyncRoot, the lock
                        // RefreshFolderInternal takes while adding or removing children.
                        lock (folderInfo.SubFiles.SyncRoot)
                        {
                            foreach (FileInfo fileInfo in folderInfo.SubFiles)
                            {
                                if (fileInfo.IsSelected)
                                {
                                    result.Add(fileInfo);
                                }
                            }
                        }
                    }
                    
                    if (folderInfo.SubFolders != null)
                    {
                        lock (folderInfo.SubFolders.SyncRoot)
                        {
                            // The recursion runs while this folder's SubFolders lock is held, so
                            // nested locks are always taken from parent to child.
                            foreach (DiskPiece diskPiece in folderInfo.SubFolders.SelectMany(GetSelectedSubFiles))
                            {
                                result.Add(diskPiece);
                            }
                        }
                    }

                    break;
                }
            }

            return result;
        }

	    public void FillSubFoldersInfoByFolderInfo(FolderInfo parent)
	    {
            // The result is a filled list, not a lazy query, so the two passes below work on the
            // same objects instead of reading the disk twice.
            IEnumerable<FolderInfo> subFolderInfos = GetSubFoldersInfoByPath(parent.Path);
            foreach (FolderInfo folderInfo in subFolderInfos)
            {
                if (parent.FoldersSelectionState == FoldersSelectionState.CheckedAll)
                {
                    folderInfo.FoldersSelectionState = FoldersSelectionState.CheckedAll;
                }

                folderInfo.Parent = parent;
            }

            parent.SubFolders = new ObservableList<FolderInfo>(subFolderInfos);
	    }

	    /// <summary>
	    /// Item1 holds the items new on disk and Item2 the ones gone from it, as
	    /// RefreshFolderInternal fills them.
	    /// </summary>
	    public Tuple<IEnumerable<DiskPiece>, IEnumerable<DiskPiece>> RefreshFolderRecursiveWithRest(FolderInfo parent, bool isRecursive, bool isLazy)
	    {
	        // With isLazy set, the diff is computed and returned, but the parent's child lists are
	        // left unchanged. With isRecursive set, every remaining and new subfolder is refreshed
	        // the same way and its changes are appended.
	        return RefreshFolderInternal(parent, isRecursive, isLazy);
	    }

        public FolderInfo FakeFolderInfo
        {
            get { return _fakeFolderInfo; }
        }

	    private Tuple<IEnumerable<DiskPiece>, IEnumerable<DiskPiece>> RefreshFolderInternal(FolderInfo parent, bool isRecursive, bool isLazy)
	    {
	        List<DiskPiece> newDiskPieces = new List<DiskPiece>();
            List<DiskPiece> removedDiskPieces = new List<DiskPiece>();

	        ObservableList<FolderInfo> folderInfosByPath = GetSubFoldersInfoByPath(parent.Path);
            ObservableList<FileInfo> fileInfosByPath = GetFileInfosByPath(parent);

	        // A folder that was never loaded gets empty lists here so that Remove and Except below
	        // can run on it.
	        if (parent.SubFolders == null)
	        {
	            parent.SubFolders = new ObservableList<FolderInfo>();
	        }

	        if (parent.SubFiles == null)
	        {
	            parent.SubFiles = new ObservableList<FileInfo>();
	        }

	        // The placeholder must be removed before the diff, or it would be reported as a folder
	        // that disappeared from disk. Its removal marks the folder's first load, which is not
	        // items appearing on disk: a fully ticked folder keeps its tick through it.
	        bool keepsCheckedAll = parent.SubFolders.Remove(_fakeFolderInfo)
	            && parent.FoldersSelectionState == FoldersSelectionState.CheckedAll;

            // Except relies on the equality that FolderInfo and FileInfo define. Items found on
            // disk go into the first list and vanished ones into the second.
            List<FolderInfo> newFolderInfos = folderInfosByPath.Except(parent.SubFolders).ToList();
            // For example, with A and B on disk and B and C in SubFolders, A is new and C is
            // removed.
            newDiskPieces.AddRange(newFolderInfos);
            List<FolderInfo> removedFolders = parent.SubFolders.Except(folderInfosByPath).ToList();
            removedDiskPieces.AddRange(removedFolders);
            
            List<FileInfo> newFileInfos = fileInfosByPath.Except(parent.SubFiles).ToList();
	        newDiskPieces.AddRange(newFileInfos);
            List<FileInfo> removedFiles = parent.SubFiles.Except(fileInfosByPath).ToList();
	        removedDiskPieces.AddRange(removedFiles);

            // Items that appear during a later refresh always start unselected, even under a
            // fully checked parent.
            foreach (FolderInfo newFolder in newFolderInfos)
	        {
	            newFolder.FoldersSelectionState = FoldersSelectionState.Unchecked;
	        }

	        foreach (FileInfo newFile in newFileInfos)
	        {
	            newFile.IsSelected = false;
	        }

	        if (!isLazy)
	        {
	            lock (parent.SubFolders.SyncRoot)
	            {
	                foreach (FolderInfo newFolder in newFolderInfos)
	                {
	                    parent.AddSubFolder(newFolder);
	                }

	                foreach (FolderInfo removedFolder in removedFolders)
	                {
	                    parent.RemoveSubFolder(removedFolder);
	                }
	            }

	            lock (parent.SubFiles.SyncRoot)
	            {
	                foreach (FileInfo newFile in newFileInfos)
	                {
	                    parent.AddSubFile(newFile);
	                }

	                foreach (FileInfo removedFile in removedFiles)
	                {
	                    parent.RemoveSubFile(removedFile);
	                }
	            }
	        }

	        if (isRecursive)
	        {
	            // The folders to descend into are the current children, minus the removed ones,
	            // plus the new ones. Union drops duplicates; in non-lazy mode the new folders are
	            // already in SubFolders. The set is copied into a list first, so it is fixed
	            // before any nested refresh runs.
	            foreach (Tuple<IEnumerable<DiskPiece>, IEnumerable<DiskPiece>> val in (new List<FolderInfo>(parent.SubFolders.Except(removedFolders).Union(newFolderInfos))).Select(
	                item => RefreshFolderInternal(item, true, isLazy)))
	            {
	                newDiskPieces.AddRange(val.Item1);
	                removedDiskPieces.AddRange(val.Item2);
	            }
	        }
	        else
	        {
	            // Without recursion, each child that has subdirectories on disk and has never been
	            // loaded gets a single placeholder. Children that are already loaded are left as
	            // they are.
	            foreach (FolderInfo parentSubFolder in (new List<FolderInfo>(parent.SubFolders.Except(removedFolders).Union(newFolderInfos))).Where(
	                parentSubFolder => DoesExistSubFolder(parentSubFolder.Path)).Where(
	                    parentSubFolder => parentSubFolder.SubFolders == null))
	            {
	                parentSubFolder.SubFolders = new ObservableList<FolderInfo> { new FolderInfo() };
	            }
	        }

	        // Set after the new placeholders, which would demote the subfolders again; the tick
	        // passes down to every loaded folder and file.
	        if (keepsCheckedAll)
	        {
	            parent.FoldersSelectionState = FoldersSelectionState.CheckedAll;
	        }

            return new Tuple<IEnumerable<DiskPiece>, IEnumerable<DiskPiece>>(newDiskPieces, removedDiskPieces);
	    }

	    /// <summary>
	    /// Returns true when the directory has at least one subdirectory, counted without the
	    /// forbidden-path filter. A missing or unreadable path is logged and counts as having none.
	    /// </summary>
	    private bool DoesExistSubFolder(string path)
	    {
	        try
	        {
                DirectoryInfo fi = new DirectoryInfo(path);
	            return fi.GetDirectories().Count() != 0;
	        }
	        catch (Exception e)
	        {
                _log.Info(e);
	            return false;
	        }
	    }

        /// <summary>
        /// Builds a FolderInfo for each allowed subdirectory. Through GetFolderInfo this also reads
        /// each subfolder's files, so one listing touches two levels of the disk.
        /// </summary>
        public ObservableList<FolderInfo> GetSubFoldersInfoByPath(string path)
		{
			ObservableList<FolderInfo> result = new ObservableList<FolderInfo>();
			try
			{
				// If the directory itself cannot be listed, the outer catch logs it and an empty
				// list is returned. A failure on a single entry skips only that entry.
				var dirs = Directory.GetDirectories(path);
				foreach (var dir in dirs)
				{
				    try
				    {
				        if (!_forbiddenPathesService.IsSuitable(dir))
				        {
				            continue;
				        }

				        result.Add(GetFolderInfo(dir));
				    }
				    catch (Exception e)
				    {
				        _log.Info("Cannot ger directory information", e);
				    }
				}
			}
			catch (Exception e)
			{
				_log.Info(e);
			}
			return result;
		}

        /// <summary>
        /// The times and attributes are read outside any try, so a failure there reaches the
        /// caller. Only the size read is guarded; if it fails, Size keeps its default and an error
        /// is logged.
        /// </summary>
        public FileInfo GetFileInfoByPath(string path)
        {
            Stopwatch sw = Stopwatch.StartNew();
            FileInfo fileInfo = new FileInfo
            {
                Path = path,
                Caption = System.IO.Path.GetFileName(path),
                Date = System.IO.File.GetLastWriteTime(path),
                DateCreated = System.IO.File.GetCreationTime(path),
                Properties = GetFilePropertiesByPath(path),
                Type = System.IO.Path.GetExtension(path),
                IsSelected = false
            };

            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                fileInfo.Size = fi.Length;
            }
            catch (Exception e)
            {
                _log.Error(string.Format("GetFileInfosByPath, {0}, {1}", path, e.Message));
            }

            sw.Stop();
            DebugHelper.LogStopwatchMessage(_log, sw, String.Format("GetFileInfosByPath '{0}'", path));

            return fileInfo;
        }

		private ObservableList<FileInfo> GetFileInfosByPath(FolderInfo parent)
		{
			Stopwatch sw = Stopwatch.StartNew();
			
			ObservableList<FileInfo> result = new ObservableList<FileInfo>();
			try
			{
				// A null parent throws here inside the try, is logged as unknown and yields an
				// empty list.
				string[] files = Directory.GetFiles(parent.Path);
				foreach (string file in files)
				{
				    try
				    {
				        if (!_forbiddenPathesService.IsSuitable(file))
				        {
				            continue;
				        }

				        var fileInfo = GetFileInfoByPath(file);
				        // Files of a fully checked folder start selected, although
				        // GetFileInfoByPath always returns them unselected.
				        if (parent.FoldersSelectionState == FoldersSelectionState.CheckedAll)
				        {
				            fileInfo.IsSelected = true;
				        }

				        result.Add(fileInfo);
				    }
				    catch (Exception e)
				    {
				        _log.Error("Cannot ger file information", e);
				    }
				}
			}
			catch (Exception e)
			{
				_log.Error(string.Format("GetFileInfosByPath, {0}, {1}", parent != null ? parent.Path : "unknown", e.Message));
			}

			sw.Stop();
			DebugHelper.LogStopwatchMessage(_log, sw, String.Format("GetFileInfosByPath, {0}", parent != null ? parent.Path : "unknown"));
			return result;
		}

		/// <summary>
		/// Lists the read-only, system and hidden flags in that fixed order, joined by a comma
		/// without spaces. A hidden read-only file gives "Read Only,Hidden", and a file with none
		/// of these flags gives an empty string.
		/// </summary>
		private static string GetFilePropertiesByPath(string file)
        {
            var attributes = System.IO.File.GetAttributes(file);
			var attributeProps = new List<string>();

			if (attributes.HasFlag(System.IO.FileAttributes.ReadOnly))
			{
				attributeProps.Add("Read Only");
			}
			if (attributes.HasFlag(System.IO.FileAttributes.System))
			{
				attributeProps.Add("System");
			}
			if (attributes.HasFlag(System.IO.FileAttributes.Hidden))
			{
				attributeProps.Add("Hidden");
			}

            return string.Join(",", attributeProps.ToArray());
        }

		private static string GetDirectoryPropertiesByPath(string path)
		{
			var attributes = new DirectoryInfo(path).Attributes;
			var attributeProps = new List<string>();

			if (attributes.HasFlag(System.IO.FileAttributes.ReadOnly))
			{
				attributeProps.Add("Read Only");
			}
			if (attributes.HasFlag(System.IO.FileAttributes.System))
			{
				attributeProps.Add("System");
			}
			if (attributes.HasFlag(System.IO.FileAttributes.Hidden))
			{
				attributeProps.Add("Hidden");
			}

			return string.Join(",", attributeProps.ToArray());
		}

		/// <summary>
		/// Maps each drive to a DiskInfo whose Size is the free space and FullSize the total size.
		/// Any exception, such as one from a drive that is not ready, ends the loop silently; the
		/// drives read before it are still returned.
		/// </summary>
		public ObservableList<DiskInfo> GetDiskInfos()
		{
			ObservableList<DiskInfo> result = new ObservableList<DiskInfo>();
			try
			{
                var disks = _diskService.GetDisks();
				foreach (DriveInfo disk in disks)
				{
					result.Add(new DiskInfo
									{
										Caption = disk.VolumeLabel,
										FullSize = disk.TotalSize,
										Type = disk.DriveType.ToString(),
										Path = disk.RootDirectory.ToString(),
										Size = disk.TotalFreeSpace
									});
				}
			}
			catch
			{ }
			return result;
		}

        public IEnumerable<string> GetLocalDisks()
        {
            var result = new SortableObservableCollection<string>();
            try
            {
                var disks = _diskService.GetDisks();
                foreach (DriveInfo disk in disks)
                {
                    result.Add(disk.Name);
                }
            }
            catch
            { }
            return result;
        }

        #region Unwinding
        /// <summary>
        /// A root-type folder maps to the given root; any other folder is found by its path.
        /// </summary>
        public FolderInfo UnwindFolderToParent(FolderInfo root, FolderInfo fi)
	    {
	        if (fi.FolderType == FolderTypeEnum.Root)
	        {
	            return root;
	        }

	        var directory = new DirectoryInfo(fi.Path);
	        return UnwindFolderToParentByPath(root, fi.Path);
	    }

        /// <summary>
        /// Walks from root down to the folder at pathToFolder, loading each level from disk when
        /// needed, and returns that folder's node. A null root gives null.
        /// </summary>
        public FolderInfo UnwindFolderToParentByPath(FolderInfo root, string pathToFolder)
        {
            if (root == null)
            {
                return null;
            }

            DirectoryInfo directory = File.Exists(pathToFolder) ? new System.IO.FileInfo(pathToFolder).Directory : new DirectoryInfo(pathToFolder);

            Stack<string> partsOfPath = new Stack<string>();
            try
            {
                // Climbs toward the drive root, pushing each full name until one matches
                // root.Path, ignoring case. For root C:\ and path C:\A\B, the stack receives
                // C:\A\B and then C:\A, so popping visits C:\A first.
                while (directory != null)
                {
                    if (String.Compare(directory.FullName, root.Path, true) == 0)
                    {
                        break;
                    }

                    partsOfPath.Push(directory.FullName);
                    directory = directory.Parent;
                }
            }
            catch (Exception e)
            {
                // Errors while climbing return null, whereas errors during the descent below
                // throw.
                _log.Error(string.Format("{0}, {1}", pathToFolder, e.Message));
                return null;
            }

            while (partsOfPath.Count > 0)
            {
                FolderInfo foundFolderInfo = null;

                string part = partsOfPath.Pop();

                if (!Directory.Exists(part))
                {
                    throw new Exception("Path Not Found");
                }

                // When the child is not yet among the loaded subfolders, the current node is
                // refreshed once, non-recursively and non-lazily, which loads its children from
                // disk.
                if (root.SubFolders == null || (foundFolderInfo = root.SubFolders.FirstOrDefault(f => String.Compare(f.Path, part, true) == 0)) == null)
                {
                    RefreshFolderInternal(root, false, false);
                }

                // If the child is still missing after that refresh, for example because the
                // forbidden-path filter hides it, the descent fails.
                if (root.SubFolders == null || root.SubFolders.Count <= 0 || (foundFolderInfo = root.SubFolders.FirstOrDefault(f => String.Compare(f.Path, part, true) == 0)) == null)
                {
                    throw new Exception("Impossible to Expand Path to Selected Item");
                }

                root = foundFolderInfo;
            }

            // A target whose Size is still zero is refreshed once more, which loads its own files
            // and subfolders.
            if (root.Size == 0)
            {
                RefreshFolderInternal(root, false, false);
            }

            return root;
        }
        #endregion
	}
}
