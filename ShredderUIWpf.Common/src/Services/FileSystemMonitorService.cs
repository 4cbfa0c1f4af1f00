/*
 * Keeps a reference count per subscribed path string and, for each subscribed drive root, runs
 * three recursive FileSystemWatchers: one for file create, delete and rename, one for file
 * changes, and one for directory create, delete and rename. Each watcher callback takes the parent
 * folder of the affected path and raises the matching public event only when that folder is
 * subscribed. The file create, delete and change callbacks also raise an Ex event for every
 * notification. Subscribe, unsubscribe, dispose and blocked-disk calls serialize on the
 * _cachedWatchers monitor, and take _cachedPathesLock inside it, never the other way round.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;

namespace ShredderUIWpf.Common.Services
{
    public class FileSystemMonitorService : IFileSystemMonitorService, IBlockerSystemMonitorService, IDisposable
    {

        /// <summary>
        /// Keys of each root's inner dictionary; RemoveWatcher looks up the three watchers by these
        /// names, so they must match the ones AddWatcher stores.
        /// </summary>
        private const string WatcherFolderKey = "folder";
        private const string WatcherFileChangedKey = "fileChanged";
        private const string WatcherFileKey = "file";

        #region Fields

        readonly ILog _log = LogManager.GetLogger(typeof(FileSystemMonitorService));

        /// <summary>
        /// Subscription count per path, keyed by the exact string passed in, so "C:\" and "C:" are
        /// different keys; an entry exists only while its count is above zero.
        /// </summary>
        private Dictionary<string, int> _cachedPathes = new Dictionary<string, int>();
        /// <summary>
        /// Maps a drive root to its three watchers; this dictionary is also the monitor that
        /// serializes subscribe, unsubscribe, dispose and blocked-disk changes.
        /// </summary>
        private Dictionary<string, Dictionary<string, FileSystemWatcher>> _cachedWatchers = new Dictionary<string, Dictionary<string, FileSystemWatcher>>();

        /// <summary>
        /// Guards _cachedPathes, which watcher callbacks read on their own threads without taking
        /// the _cachedWatchers monitor.
        /// </summary>
        private ReaderWriterLockSlim _cachedPathesLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Roots for which SubscribePath creates no watchers; it is checked only when a watcher
        /// would be added, so blocking a disk leaves watchers that already exist running.
        /// </summary>
        private List<string> _blockedDisks = new List<string>();
        private List<string> toRename = new List<string>();

        #endregion

        public void SubscribePath(string path)
        {
            lock (_cachedWatchers)
            {
                // Only a path equal to its own root, such as "C:\", gets watchers; for "C:\Docs"
                // GetPathRoot yields "C:\", so nothing is added and events under it arrive only
                // while "C:\" is also subscribed.
                if (Path.GetPathRoot(path) == path)
                {
                    // A blocked root still has its count raised below but gets no watchers; a
                    // later UnSubscribePath then reaches RemoveWatcher, which finds no entry and
                    // returns.
                    if (!_cachedWatchers.ContainsKey(Path.GetPathRoot(path)) && !_blockedDisks.Contains(path))
                    {
                        AddWatcher(path);
                    }
                }

                // The watcher lock is held over the count too, so an UnSubscribePath of the same
                // drive cannot remove its watchers between the check above and the count.
                try
                {
                    // Counting example: the first call for a path stores 1 and a second call
                    // raises it to 2, so UnSubscribePath must be called twice before the entry is
                    // removed.
                    _cachedPathesLock.EnterUpgradeableReadLock();
                    if (_cachedPathes.ContainsKey(path) == false)
                    {
                        try
                        {
                            // ReaderWriterLockSlim allows entering the write lock from the
                            // upgradeable lock; the finally blocks release the write lock before
                            // the upgradeable one.
                            _cachedPathesLock.EnterWriteLock();
                            _cachedPathes.Add(path, 1);
                        }
                        finally
                        {
                            _cachedPathesLock.ExitWriteLock();
                        }
                    }
                    else
                    {
                        // This increment is done under the upgradeable lock only, not the write
                        // lock, so readers holding a plain read lock would not be excluded; the
                        // readers here take only upgradeable locks, which do exclude it.
                        _cachedPathes[path]++;
                    }
                }
                finally
                {
                    _cachedPathesLock.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Builds three recursive watchers on the root, starts them, and records them under the
        /// root. If any step throws, the error is logged and no dictionary entry is added, so the
        /// next SubscribePath of that root tries again.
        /// </summary>
        private void AddWatcher(string path)
        {
            try
            {
                // With the FileName filter, this watcher's Created, Deleted and Renamed events
                // report files.
                var watcher = new FileSystemWatcher(path);

                watcher.Created += _watcherFile_Created;
                watcher.Deleted += _watcherFile_Deleted;
                watcher.Renamed += _watcherFile_Renamed;
                watcher.Error += watcher_Error;
                watcher.IncludeSubdirectories = true;
                // A 64 KB buffer, larger than the 8 KB default, holds more pending notifications
                // before an overflow is reported through Error.
                watcher.InternalBufferSize = 64 * 1024;
                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;
                watcher.EnableRaisingEvents = true;

                // A separate watcher handles only Changed on files, so content and attribute
                // changes go through _watcherFile_Changed.
                var watcherFiles = new FileSystemWatcher(path);

                watcherFiles.Changed += _watcherFile_Changed;
                watcherFiles.Error += fileChangesWatcher_Error;
                watcherFiles.IncludeSubdirectories = true;
                watcherFiles.InternalBufferSize = 64 * 1024;
                watcherFiles.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;
                watcherFiles.EnableRaisingEvents = true;

                // Has the same events as the first watcher but filters on DirectoryName, so its
                // Created, Deleted and Renamed events report directories.
                var folderWatcher = new FileSystemWatcher(path);

                folderWatcher.Created += _watcherFolder_Created;
                folderWatcher.Deleted += _watcherFolder_Deleted;
                folderWatcher.Renamed += _watcherFolder_Renamed;
                folderWatcher.Error += folderWatcher_Error;
                folderWatcher.IncludeSubdirectories = true;
                folderWatcher.InternalBufferSize = 64 * 1024;
                folderWatcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;
                folderWatcher.EnableRaisingEvents = true;

                _cachedWatchers.Add(path,
                    new Dictionary<string, FileSystemWatcher>
                    {
                        {WatcherFileKey, watcher},
                        {WatcherFolderKey, folderWatcher},
                        {WatcherFileChangedKey, watcherFiles}
                    });

            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Each watcher has its own Error handler; all three only log the exception.
        /// </summary>
        private void folderWatcher_Error(object sender, ErrorEventArgs e)
        {
            _log.Error(e.GetException());
        }

        private void fileChangesWatcher_Error(object sender, ErrorEventArgs e)
        {
            _log.Error(e.GetException());
        }

        private void watcher_Error(object sender, ErrorEventArgs e)
        {
            _log.Error(e.GetException());
        }

        /// <summary>
        /// Decrements the count for the exact string and does nothing for an unknown path. At zero
        /// the entry is removed, and for a three-character path such as "C:\" that root's watchers
        /// are stopped and disposed.
        /// </summary>
        public void UnSubscribePath(string path)
        {
            // The watcher lock is taken first, as SubscribePath and Dispose take it.
            lock (_cachedWatchers)
            {
                try
                {
                    _cachedPathesLock.EnterUpgradeableReadLock();
                    int value;
                    if (_cachedPathes.TryGetValue(path, out value))
                    {
                        _cachedPathes[path] = value - 1;
                        // Subscribed twice: the first call here takes the count from 2 to 1 and
                        // keeps the entry, and the next takes it from 1 to 0 and removes it.
                        if (_cachedPathes[path] == 0)
                        {
                            try
                            {
                                _cachedPathesLock.EnterWriteLock();
                                _cachedPathes.Remove(path);
                                //on disks only
                                if (path.Length == 3)
                                {
                                    RemoveWatcher(path);
                                }
                            }
                            finally
                            {
                                _cachedPathesLock.ExitWriteLock();
                            }
                        }
                    }

                }
                finally
                {
                    _cachedPathesLock.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Stops, detaches and disposes a root's three watchers and drops its entry; a root with no
        /// entry is ignored. Callers hold the _cachedWatchers monitor.
        /// </summary>
        private void RemoveWatcher(string path)
        {
            if (!_cachedWatchers.ContainsKey(path))
            {
                return;
            }

            var dict = _cachedWatchers[path];

            var watcher = dict[WatcherFileKey];
            watcher.EnableRaisingEvents = false;
            watcher.Created -= _watcherFile_Created;
            watcher.Deleted -= _watcherFile_Deleted;
            watcher.Renamed -= _watcherFile_Renamed;
            watcher.Dispose();

            var folderWatcher = dict[WatcherFolderKey];
            folderWatcher.EnableRaisingEvents = false;
            folderWatcher.Changed -= _watcherFolder_Changed;
            folderWatcher.Created -= _watcherFolder_Created;
            folderWatcher.Deleted -= _watcherFolder_Deleted;
            folderWatcher.Renamed -= _watcherFolder_Renamed;
            folderWatcher.Dispose();

            var changedFiles = dict[WatcherFileChangedKey];
            changedFiles.Changed -= _watcherFile_Changed;
            changedFiles.Dispose();

            _cachedWatchers.Remove(path);
        }

        /// <summary>
        /// Reports a file rename when either the new or the old parent folder is subscribed, so a
        /// rename whose old or new location lies directly in a subscribed folder is reported.
        /// </summary>
        private void _watcherFile_Renamed(object sender, RenamedEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            string oldParentName = GetParentDirectory(e.OldFullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                // Keys may be stored with or without a trailing separator; a drive root such as
                // "C:\" becomes "C:" after GetParentDirectory, and the "\\" variant matches it.
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == oldParentName || u.Key == (parentName + "\\") || u.Key == (oldParentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            // The event is raised after the lock is released, so subscriber handlers run without
            // holding _cachedPathesLock.
            if (process)
            {
                RenamedFileEvent(this, e);
            }
        }

        /// <summary>
        /// Every event starts with an empty handler, so the callbacks can invoke them without a
        /// null check.
        /// </summary>
        public event RenamedEventHandler RenamedFileEvent = (s, u) => { };
        public event FileSystemEventHandler ChangedFileEvent = (s, u) => { };
        public event FileSystemEventHandler CreatedFileEvent = (s, u) => { };
        public event FileSystemEventHandler DeletedFileEvent = (s, u) => { };
        public event RenamedEventHandler RenamedDirectoryEvent = (s, u) => { };
        public event FileSystemEventHandler ChangedDirectoryEvent = (s, u) => { };
        public event FileSystemEventHandler CreatedDirectoryEvent = (s, u) => { };
        public event FileSystemEventHandler DeletedDirectoryEvent = (s, u) => { };
        /// <summary>
        /// The Ex events fire for every file created, deleted or changed anywhere under a watched
        /// root, whether or not its parent folder is subscribed.
        /// </summary>
        public event FileSystemEventHandler ChangedFileEventEx = (s, u) => { };
        public event FileSystemEventHandler CreatedFileEventEx = (s, u) => { };
        public event FileSystemEventHandler DeletedFileEventEx = (s, u) => { };

        /// <summary>
        /// Only the direct parent is compared: a file deleted in "C:\Docs\Sub" matches a
        /// subscription for "C:\Docs\Sub" but not one for "C:\Docs".
        /// </summary>
        private void _watcherFile_Deleted(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                DeletedFileEvent(this, e);
            }
            // Raised whether or not the parent matched above.
            DeletedFileEventEx(this, e);
        }

        private void _watcherFile_Created(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                CreatedFileEvent(this, e);
            }
            CreatedFileEventEx(this, e);
        }

        /// <summary>
        /// Fed by the separate Changed-only watcher; the filtering by parent folder is the same as
        /// for create and delete.
        /// </summary>
        private void _watcherFile_Changed(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                ChangedFileEvent(this, e);
            }
            ChangedFileEventEx(this, e);
        }

        /// <summary>
        /// The directory counterpart of _watcherFile_Renamed; here the parent is the folder that
        /// contains the renamed directory, not the directory itself.
        /// </summary>
        private void _watcherFolder_Renamed(object sender, RenamedEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            string oldParentName = GetParentDirectory(e.OldFullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();

                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == oldParentName || u.Key == (parentName + "\\") || u.Key == (oldParentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                RenamedDirectoryEvent(this, e);
            }
        }

        private void _watcherFolder_Deleted(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                DeletedDirectoryEvent(this, e);
            }
        }

        private void _watcherFolder_Created(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                CreatedDirectoryEvent(this, e);
            }
        }

        private void _watcherFolder_Changed(object sender, FileSystemEventArgs e)
        {
            string parentName = GetParentDirectory(e.FullPath);
            bool process = false;
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.Any(u => u.Key == parentName || u.Key == (parentName + "\\")))
                {
                    process = true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }

            if (process)
            {
                ChangedDirectoryEvent(this, e);
            }
        }

        /// <summary>
        /// Drops the last separator-delimited segment: "C:\Docs\a.txt" splits into "C:", "Docs" and
        /// "a.txt" and becomes "C:\Docs". "C:\a.txt" becomes "C:", which is why callers also try
        /// the key with a trailing "\". A path that ends in a separator loses only its empty last
        /// segment and comes back unchanged.
        /// </summary>
        private string GetParentDirectory(string path)
        {
            var list = new List<string>(path.Split(Path.DirectorySeparatorChar));
            list.RemoveAt(list.Count - 1);
            return string.Join(Path.DirectorySeparatorChar.ToString(), list.ToArray());
        }

        /// <summary>
        /// True only while the exact string has a positive count; because zero counts are removed,
        /// this is the same as ContainsKey. The finally releases the lock on the early return as
        /// well.
        /// </summary>
        public bool IsSubscribed(string p)
        {
            try
            {
                _cachedPathesLock.EnterUpgradeableReadLock();
                if (_cachedPathes.ContainsKey(p) && _cachedPathes[p] > 0)
                {
                    return true;
                }
            }
            finally
            {
                _cachedPathesLock.ExitUpgradeableReadLock();
            }
            return false;
        }

        /// <summary>
        /// Stops and disposes every root's watchers. The keys are copied with ToList first, because
        /// RemoveWatcher removes entries and a Dictionary cannot change while it is being
        /// enumerated. Subscription counts are kept, so IsSubscribed still returns true afterwards.
        /// </summary>
        public void Dispose()
        {

            lock (_cachedWatchers)
            {
                foreach (var path in _cachedWatchers.Keys.ToList())
                {
                    RemoveWatcher(path);
                }
            }
        }

        public void AddBlockedDisk(string disk)
        {
            // Under the watcher lock, which SubscribePath holds while it reads the list.
            lock (_cachedWatchers)
            {
                _blockedDisks.Add(disk);
            }
        }

        /// <summary>
        /// Removes one matching entry; the disk gets watchers again only when it is next passed to
        /// SubscribePath.
        /// </summary>
        public void RemoveBlockedDisk(string disk)
        {
            lock (_cachedWatchers)
            {
                _blockedDisks.Remove(disk);
            }
        }
    }
}
