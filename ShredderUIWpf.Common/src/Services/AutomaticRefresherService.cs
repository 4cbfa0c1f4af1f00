using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    /// <summary>
    /// Keeps the opened folders current: each subscribed folder is watched through the file
    /// monitor, together with its drive, and a file or folder created, deleted or renamed directly
    /// in it refreshes it one level. It also passes the disk watcher's plugged and unplugged drives
    /// on as PluggableDeviceStateChangedEvent.
    /// </summary>
    public class AutomaticRefresherService : IAutomaticRefresherService
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(AutomaticRefresherService));
        private readonly IFolderInfoService _folderInfoService;
        private readonly IFileSystemMonitorService _fileSystemMonitorService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The subscribed folders by path; the lock guards it.
        /// </summary>
        private readonly Dictionary<string, FolderInfo> _folders = new Dictionary<string, FolderInfo>(StringComparer.OrdinalIgnoreCase);

        public AutomaticRefresherService(IFolderInfoService folderInfoService, IDiskService diskService, IFileSystemMonitorService fileSystemMonitorService, IEventAggregator eventAggregator)
        {
            _folderInfoService = folderInfoService;
            _fileSystemMonitorService = fileSystemMonitorService;
            _eventAggregator = eventAggregator;

            _fileSystemMonitorService.CreatedDirectoryEvent += OnChanged;
            _fileSystemMonitorService.DeletedDirectoryEvent += OnChanged;
            _fileSystemMonitorService.RenamedDirectoryEvent += OnRenamed;
            _fileSystemMonitorService.CreatedFileEvent += OnChanged;
            _fileSystemMonitorService.DeletedFileEvent += OnChanged;
            _fileSystemMonitorService.RenamedFileEvent += OnRenamed;

            diskService.OnDeviceAdded += deviceName => PublishDeviceState(deviceName, PluggableDeviceState.Attached);
            diskService.OnDeviceRemoved += deviceName => PublishDeviceState(deviceName, PluggableDeviceState.Detached);
        }

        public void SubscribeFolderInfo(FolderInfo folderInfo)
        {
            // The placeholder of an unloaded folder has no path and nothing to watch.
            if (folderInfo.Path == null)
            {
                return;
            }
            lock (_folders)
            {
                if (!_folders.ContainsKey(folderInfo.Path))
                {
                    // The drive's watchers are counted once for each folder on it, so they stop
                    // with the last one.
                    _fileSystemMonitorService.SubscribePath(Path.GetPathRoot(folderInfo.Path));
                    _fileSystemMonitorService.SubscribePath(folderInfo.Path);
                }
                _folders[folderInfo.Path] = folderInfo;
            }
        }

        public void UnSubscribeFolderInfo(FolderInfo folderInfo)
        {
            UnSubscribeFolderInfo(folderInfo.Path);
        }

        public void UnSubscribeFolderInfo(string path)
        {
            lock (_folders)
            {
                if (path != null && _folders.Remove(path))
                {
                    _fileSystemMonitorService.UnSubscribePath(path);
                    _fileSystemMonitorService.UnSubscribePath(Path.GetPathRoot(path));
                }
            }
        }

        public void UnSubscribeEntirelyFolderInfo(FolderInfo folderInfo)
        {
            UnSubscribeEntirelyDirectory(folderInfo.Path);
        }

        /// <summary>
        /// Drops the folder and every subscribed folder below it.
        /// </summary>
        public void UnSubscribeEntirelyDirectory(string path)
        {
            if (path == null)
            {
                return;
            }
            string prefix = path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
            lock (_folders)
            {
                foreach (string subscribed in _folders.Keys.Where(u => string.Equals(u, path, StringComparison.OrdinalIgnoreCase) || u.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    UnSubscribeFolderInfo(subscribed);
                }
            }
        }

        public bool IsSubscribed(FolderInfo folderInfo)
        {
            lock (_folders)
            {
                return folderInfo.Path != null && _folders.ContainsKey(folderInfo.Path);
            }
        }

        public void ReplaceFolderInfoInCache(FolderInfo folderInfo)
        {
            lock (_folders)
            {
                if (folderInfo.Path != null && _folders.ContainsKey(folderInfo.Path))
                {
                    _folders[folderInfo.Path] = folderInfo;
                }
            }
        }

        /// <summary>
        /// Walks up from fi's path to the nearest folder that still exists and can be reached in
        /// the tree under root, loading the tree along the way. Null when there is none.
        /// </summary>
        public FolderInfo PositionOnAvailableFolder(FolderInfo root, FolderInfo fi)
        {
            if (fi == null)
            {
                return null;
            }
            if (fi.FolderType == FolderTypeEnum.Root)
            {
                return root;
            }
            for (string path = fi.Path; path != null; path = Path.GetDirectoryName(path))
            {
                // The walk starts at the drive, so a refresh never runs on the root of the tree,
                // which has no path.
                FolderInfo disk = root.SubFolders.FirstOrDefault(d => d.Path != null && path.StartsWith(d.Path, StringComparison.OrdinalIgnoreCase));
                if (disk == null || !Directory.Exists(path))
                {
                    continue;
                }
                try
                {
                    return _folderInfoService.UnwindFolderToParentByPath(disk, path);
                }
                catch (Exception e)
                {
                    // A folder the tree leaves out (hidden or refused) is passed over for its
                    // parent.
                    _log.Info(e);
                }
            }
            return null;
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Refresh(Path.GetDirectoryName(e.FullPath));
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Refresh(Path.GetDirectoryName(e.OldFullPath));
            Refresh(Path.GetDirectoryName(e.FullPath));
        }

        /// <summary>
        /// Runs on the watcher's thread; a failure is logged so that it does not end the process.
        /// </summary>
        private void Refresh(string folderPath)
        {
            FolderInfo folderInfo;
            lock (_folders)
            {
                if (folderPath == null || !_folders.TryGetValue(folderPath, out folderInfo))
                {
                    return;
                }
            }
            try
            {
                _folderInfoService.RefreshFolderRecursiveWithRest(folderInfo, false, false);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// The disk watcher names a drive without its separator ("E:"); the event carries the
        /// drive's root path ("E:\"), as the tree's disks and the wipe lists hold it.
        /// </summary>
        private void PublishDeviceState(string deviceName, PluggableDeviceState state)
        {
            _eventAggregator.GetEvent<PluggableDeviceStateChangedEvent>().Publish(new PluggableDeviceStateChangedEventArg
            {
                DeviceName = deviceName + Path.DirectorySeparatorChar,
                State = state
            });
        }
    }
}
