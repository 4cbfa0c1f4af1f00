/*
 * Declares watching paths by subscribing and unsubscribing them and checking whether a path is
 * subscribed. It raises rename, change, create and delete events separately for files and for
 * directories, plus a second set of change, create and delete events for files.
 */
using System;

namespace ShredderUIWpf.Common.Services
{
	public interface IFileSystemMonitorService
	{
        void SubscribePath(String path);
        void UnSubscribePath(string path);
        bool IsSubscribed(string p);

        /// <summary>
        /// Handlers use the System.IO watcher delegate types, so they receive a sender with
        /// FileSystemEventArgs or RenamedEventArgs.
        /// </summary>
        event System.IO.RenamedEventHandler RenamedFileEvent;
        event System.IO.FileSystemEventHandler ChangedFileEvent;
        event System.IO.FileSystemEventHandler CreatedFileEvent;
        event System.IO.FileSystemEventHandler DeletedFileEvent;

        event System.IO.RenamedEventHandler RenamedDirectoryEvent;
        event System.IO.FileSystemEventHandler ChangedDirectoryEvent;
        event System.IO.FileSystemEventHandler CreatedDirectoryEvent;
        event System.IO.FileSystemEventHandler DeletedDirectoryEvent;

        event System.IO.FileSystemEventHandler ChangedFileEventEx;
        event System.IO.FileSystemEventHandler CreatedFileEventEx;
        event System.IO.FileSystemEventHandler DeletedFileEventEx;
	}
}
