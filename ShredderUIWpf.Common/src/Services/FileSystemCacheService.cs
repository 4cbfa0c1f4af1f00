/*
 * Builds a folder tree for selection on the first read of Root or MyComputer. The tree holds
 * Desktop, My Documents and an "Add Disk" node whose children are the local disks. Desktop and
 * Documents are found through the user shell folders registry key and grafted into the disk tree
 * by path, so the same node objects sit both in the root list and under their disk. Building runs
 * under a lock and is checked twice against _rootColl. Device attach and detach events add or
 * remove disk nodes and then publish a list-updated event, and the selection methods pass the disk
 * nodes to the cache selection service.
 */
namespace ShredderUIWpf.Common.Services
{
	using log4net;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Win32;
	using ShredderUIWpf.Common.Events;
	using ShredderUIWpf.Common.Helpers;
	using ShredderUIWpf.Common.Model;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	
	public class FileSystemCacheService : IFileSystemCacheService
	{
		/// <summary>
		/// Only subscribes and logs its own setup time; the tree is not built until Root or
		/// MyComputer is read.
		/// </summary>
		public FileSystemCacheService(IFolderInfoService folderInfoService, IEventAggregator eventAggregator, ICacheSelectionService cacheSelectionService)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			this._eventAggregator = eventAggregator;
			this._folderInfoService = folderInfoService;
			this._cacheSelectionService = cacheSelectionService;
			this._eventAggregator.GetEvent<PluggableDeviceStateChangedEvent>().Subscribe(new Action<PluggableDeviceStateChangedEventArg>(this.OnPluggableDeviceStateChangedEventExecuted));
			stopwatch.Stop();
			DebugHelper.LogStopwatchMessage(FileSystemCacheService._log, stopwatch, "FileSystemCacheService constructor");
		}
		
		private void RefreshRoot()
		{
			// Builds the disk node into _root before anything else; the Desktop and Documents
			// nodes are then grafted into it. The list is set only when whole, since the getters
			// build the tree while it is null.
			this.GetMyComputer();
			this.GetDesktop();
			this.GetMyDocuments();
			ObservableList<FolderInfo> rootColl = new ObservableList<FolderInfo>();
			if (this._desktop != null) {
				rootColl.Add(this._desktop);
			}
			if (this._documents != null) {
				rootColl.Add(this._documents);
			}
			if (this._root != null) {
				rootColl.Add(this._root);
			}
			this._rootColl = rootColl;
		}
		
		/// <summary>
		/// Disks whose contents are not loaded yet are filled by RefreshFolderRecursiveWithRest
		/// before _root is set.
		/// </summary>
		private void GetMyComputer()
		{
			FolderInfo result = new FolderInfo {
				Caption = "Add Disk",
				FolderType = FolderTypeEnum.Root,
				SubFolders = new ObservableList<FolderInfo>(from u in this._folderInfoService.GetLocalDisks()
				select this._folderInfoService.GetFolderInfoByPath(u))
			};
			foreach (FolderInfo folderInfo in result.SubFolders) {
				folderInfo.Parent = result;
				folderInfo.FolderType = FolderTypeEnum.Disk;
				if (folderInfo.SubFolders == null) {
					this._folderInfoService.RefreshFolderRecursiveWithRest(folderInfo, false, false);
				}
			}
			this._root = result;
		}
		
		/// <summary>
		/// A missing registry value makes GetLinkFolderInfo return null, so setting Caption throws
		/// and the catch leaves the node null. Any other failure while finding it ends the same
		/// way, and the root list then omits it.
		/// </summary>
		private void GetMyDocuments()
		{
			try {
				this._documents = this.GetLinkFolderInfo("Personal");
				this._documents.Caption = "My Documents";
			} catch (Exception) {
				this._documents = null;
			}
		}
		
		private void GetDesktop()
		{
			try {
				this._desktop = this.GetLinkFolderInfo("Desktop");
				this._desktop.Caption = "Desktop";
			} catch (Exception) {
				this._desktop = null;
			}
		}
		
		/// <summary>
		/// Needs _root built first. The target folder's contents are loaded, then the chain from
		/// its drive down is matched against the tree, and any unmatched tail is added below the
		/// deepest match. Example: for C:\Users\a\Desktop with C:\ and C:\Users in the tree but not
		/// C:\Users\a, deepestMatch is 1. C:\Users\a is added under C:\Users, the Desktop node is
		/// added under it, and the Desktop node is returned.
		/// </summary>
		private FolderInfo GetLinkFolderInfo(string userShellKey)
		{
			string folderPath = FileSystemCacheService.ReadUserShellFolders(userShellKey);
			if (folderPath == null) {
				return null;
			}
			List<FolderInfo> chain = (from u in FileSystemCacheService.GetDirectoryChain(folderPath)
			select this._folderInfoService.GetFolderInfoByPath(u)).ToList<FolderInfo>();
			if (chain.Any<FolderInfo>()) {
				this._folderInfoService.RefreshFolderRecursiveWithRest(chain.Last<FolderInfo>(), false, false);
			}
			FolderInfo folderInfo = this._root;
			int deepestMatch = 0;
			// Walks the existing tree as deep as the chain already matches; deepestMatch ends at the
			// index of the deepest match.
			for (int i = 0; i < chain.Count<FolderInfo>(); i++) {
				if (folderInfo.SubFolders == null) {
					deepestMatch = i - 1;
					break;
				}
				FolderInfo subFolder = folderInfo.SubFolders.FirstOrDefault((FolderInfo u) => u.Path == chain[i].Path);
				if (subFolder != null) {
					folderInfo = subFolder;
					deepestMatch = i;
				}
			}
			FolderInfo parent = folderInfo;
			foreach (FolderInfo item in chain.Skip(deepestMatch + 1)) {
				if (parent.SubFolders == null) {
					parent.SubFolders = new ObservableList<FolderInfo>();
				}
				parent.AddSubFolder(item);
				parent = item;
			}
			return chain.Last<FolderInfo>();
		}
		
		/// <summary>
		/// Example: "C:\Users\a" gives "C:\", "C:\Users", "C:\Users\a", root first; an empty or
		/// null value gives an empty list.
		/// </summary>
		private static List<string> GetDirectoryChain(string value)
		{
			List<string> list = new List<string>();
			for (string item = value; !string.IsNullOrEmpty(item); item = Path.GetDirectoryName(item)) {
				list.Add(item);
			}
			list.Reverse();
			return list;
		}
		
		/// <summary>
		/// GetValue without options expands environment variables in expandable values. Null comes
		/// back when the key or the value is absent. A value that is not a string makes the cast
		/// throw, which the Desktop and Documents getters catch.
		/// </summary>
		private static string ReadUserShellFolders(string key)
		{
			string result;
			using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\User Shell Folders")) {
				if (registryKey != null) {
					result = (string)registryKey.GetValue(key);
				} else {
					result = null;
				}
			}
			return result;
		}
		
		public void Invert(FolderInfo folderInfo)
		{
			this._cacheSelectionService.InvertFolderInfoEntirely(new List<FolderInfo> {
				folderInfo
			}, true);
		}
		
		public void InvertAll()
		{
			// Acts on the disks alone, as SelectAll and DeselectAll do: the Desktop and Documents
			// nodes are grafted into their tree, so acting on them too would flip them twice.
			this._cacheSelectionService.InvertFolderInfoEntirely(this.MyComputer.SubFolders.ToList<FolderInfo>(), true);
		}
		
		public void SelectAll()
		{
			this._cacheSelectionService.SelectFolderInfoEntirely(this.MyComputer.SubFolders.ToList<FolderInfo>(), true);
		}
		
		public void DeselectAll()
		{
			this._cacheSelectionService.DeselectFolderInfoEntirely(this.MyComputer.SubFolders.ToList<FolderInfo>(), true);
		}
		
		public void ProcessItem(FolderInfo item)
		{
			// The disk list's root has no path: ticking or unticking it does so to each disk
			// beneath it, as Select All and Deselect All do.
			if (item.FolderType == FolderTypeEnum.Root) {
				if (item.FoldersSelectionState == FoldersSelectionState.CheckedAll) {
					this._cacheSelectionService.DeselectFolderInfoEntirely(item.SubFolders.ToList<FolderInfo>(), true);
				} else {
					this._cacheSelectionService.SelectFolderInfoEntirely(item.SubFolders.ToList<FolderInfo>(), true);
				}
				return;
			}
			this._cacheSelectionService.ProcessFolderInfoChanges(item, true, false, false);
		}
		
		/// <summary>
		/// Differs from ProcessItem's call only in the last two arguments, which here pass the
		/// deselect choice through.
		/// </summary>
		public void ProcessSingleItem(FolderInfo item, bool deselect)
		{
			this._cacheSelectionService.ProcessFolderInfoChanges(item, true, true, deselect);
		}
		
		public void ProcessAllFiles(FolderInfo item, bool deselect)
		{
			this._cacheSelectionService.ProcessFolderInfoAllFilesSelected(item, deselect);
		}
		
		/// <summary>
		/// A detached disk is found by comparing node paths with the device name. An attached
		/// disk's contents are loaded outside the lock, and only the add is locked. The updated
		/// event is published in every case, even when the tree is not built or no node matched.
		/// </summary>
		private void OnPluggableDeviceStateChangedEventExecuted(PluggableDeviceStateChangedEventArg arg)
		{
			FolderInfo folderInfo = null;
			// A tree not built yet lists the disks present when it is built.
			if (arg.State == PluggableDeviceState.Detached && this._root != null) {
				folderInfo = this._root.SubFolders.FirstOrDefault((FolderInfo f) => f.Path == arg.DeviceName);
				lock (this._root.SubFolders.SyncRoot) {
					if (folderInfo != null) {
						this._root.RemoveSubFolder(folderInfo);
					}
				}
			} else if (arg.State == PluggableDeviceState.Attached && this._root != null) {
				folderInfo = this._folderInfoService.GetFolderInfoByPath(arg.DeviceName);
				folderInfo.FolderType = FolderTypeEnum.Disk;
				this._folderInfoService.RefreshFolderRecursiveWithRest(folderInfo, false, false);
				lock (this._root.SubFolders.SyncRoot) {
					this._root.AddSubFolder(folderInfo);
				}
			}
			this._eventAggregator.GetEvent<PluggableDeviceListUpdatedEvent>().Publish(true);
		}
		
		/// <summary>
		/// If RefreshRoot throws, _rootColl stays null and the next read tries again.
		/// </summary>
		public ObservableList<FolderInfo> Root {
			get {
				if (this._rootColl == null) {
					lock (this._refreshLock) {
						if (this._rootColl == null) {
							this.RefreshRoot();
						}
					}
				}
				return this._rootColl;
			}
		}
		
		/// <summary>
		/// Reading this builds the whole root list too, as Root does.
		/// </summary>
		public FolderInfo MyComputer {
			get {
				if (this._rootColl == null) {
					lock (this._refreshLock) {
						if (this._rootColl == null) {
							this.RefreshRoot();
						}
					}
				}
				return this._root;
			}
		}
		
		private static readonly ILog _log = LogManager.GetLogger(typeof(FileSystemCacheService));
		
		private IFolderInfoService _folderInfoService;
		
		private ICacheSelectionService _cacheSelectionService;
		
		private IEventAggregator _eventAggregator;
		
		private object _refreshLock = new object();
		
		private ObservableList<FolderInfo> _rootColl;
		
		private FolderInfo _root;
		
		private FolderInfo _documents;
		
		private FolderInfo _desktop;
	}
}
