/*
 * Forwards file and folder events from a wrapped monitor to this object's own listeners, but only
 * after each path passes the injected forbidden-paths check, while subscription calls and
 * IsSubscribed go straight to the wrapped monitor. The constructor wires eleven private handlers
 * to the wrapped monitor's events. Each handler tests the path with IsSuitable and raises the
 * matching event here if anyone listens. Renames are the one case that can turn into a different
 * kind of event.
 */
using System;
using System.IO;
using log4net;

namespace ShredderUIWpf.Common.Services
{
    /// <summary>
    /// Wraps another monitor and forwards only events whose paths pass
    /// IForbiddenPathesService.IsSuitable; subscription calls pass straight through.
    /// </summary>
    public class FilteredFileSystemMonitorService : IFileSystemMonitorService
    {
        /// <summary>
        /// The wrapped monitor holds all subscription state; this class keeps none of its own.
        /// </summary>
        private IFileSystemMonitorService _service;
        private IForbiddenPathesService _forbiddenService;
        private ILog _log = LogManager.GetLogger(typeof(FilteredFileSystemMonitorService));
        /// <summary>
        /// Neither argument is checked for null. A null service throws as soon as its events are
        /// attached below, while a null forbiddenService fails only when the first event arrives.
        /// </summary>
        public FilteredFileSystemMonitorService(IFileSystemMonitorService service, IForbiddenPathesService forbiddenService)
        {
            _service = service;
            _forbiddenService = forbiddenService;

            // Handlers are attached for the life of the inner service and never detached, so this
            // wrapper stays referenced by it.
            _service.RenamedFileEvent += ServiceOnRenamedFileEvent;
            _service.ChangedFileEvent += ServiceOnChangedFileEvent;
            _service.CreatedFileEvent += ServiceOnCreatedFileEvent;
            _service.DeletedFileEvent += ServiceOnDeletedFileEvent;

            _service.RenamedDirectoryEvent += ServiceOnRenamedDirectoryEvent;
            _service.ChangedDirectoryEvent += ServiceOnChangedDirectoryEvent;
            _service.CreatedDirectoryEvent += ServiceOnCreatedDirectoryEvent;
            _service.DeletedDirectoryEvent += ServiceOnDeletedDirectoryEvent;

            // The Ex events go through the same IsSuitable test as the plain ones, so a forbidden
            // path is dropped here too.
            _service.ChangedFileEventEx += ServiceOnChangedFileEventEx;
            _service.CreatedFileEventEx += ServiceOnCreatedFileEventEx;
            _service.DeletedFileEventEx += ServiceOnDeletedFileEventEx;
        }

        /// <summary>
        /// IsSuitable is checked before the listener test, so the path check runs even when nobody
        /// listens. Unlike the rename handlers, there is no try/catch, so an exception from
        /// IsSuitable or a listener propagates back to the wrapped monitor's raise.
        /// </summary>
        private void ServiceOnDeletedFileEventEx(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            // These events have no default handler, so each raise checks for null first.
            if (IsSuitable(fileSystemEventArgs.FullPath) && DeletedFileEventEx != null)
            {
                DeletedFileEventEx(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnCreatedFileEventEx(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && CreatedFileEventEx != null)
            {
                CreatedFileEventEx(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnChangedFileEventEx(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && ChangedFileEventEx != null)
            {
                ChangedFileEventEx(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnDeletedDirectoryEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && DeletedDirectoryEvent != null)
            {
                DeletedDirectoryEvent(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnCreatedDirectoryEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && CreatedDirectoryEvent != null)
            {
                CreatedDirectoryEvent(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnChangedDirectoryEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && ChangedDirectoryEvent != null)
            {
                ChangedDirectoryEvent(this, fileSystemEventArgs);
            }
        }

        /// <summary>
        /// A rename out of allowed space becomes a delete of the old name, and a rename into
        /// allowed space becomes a create of the new name, so listeners never see a path that is
        /// not suitable.
        /// </summary>
        private void ServiceOnRenamedDirectoryEvent(object sender, RenamedEventArgs renamedEventArgs)
        {
            try
            {
                // With both paths suitable the rename is forwarded as is. If neither is suitable,
                // no branch matches and nothing is raised.
                if (IsSuitable(renamedEventArgs.FullPath) && IsSuitable(renamedEventArgs.OldFullPath))
                {
                    if (RenamedDirectoryEvent != null)
                    {
                        RenamedDirectoryEvent(this, renamedEventArgs);
                    }
                }
                else if (IsSuitable(renamedEventArgs.OldFullPath))
                {
                    // Path.GetDirectoryName returns null for a root path, which cannot be used to
                    // build the replacement event.
                    if (DeletedDirectoryEvent != null && renamedEventArgs.OldFullPath != null && Path.GetDirectoryName(renamedEventArgs.OldFullPath) != null)
                    {
                        // The replacement arguments split the old path into directory and name, so
                        // their FullPath rebuilds the same path. For example, "D:\docs\old"
                        // becomes directory "D:\docs" and name "old".
                        DeletedDirectoryEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Deleted, Path.GetDirectoryName(renamedEventArgs.OldFullPath), Path.GetFileName(renamedEventArgs.OldFullPath)));
                    }
                }
                else if (IsSuitable(renamedEventArgs.FullPath) && CreatedDirectoryEvent != null && renamedEventArgs.FullPath != null && Path.GetDirectoryName(renamedEventArgs.FullPath) != null)
                {
                    CreatedDirectoryEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Created, Path.GetDirectoryName(renamedEventArgs.FullPath), Path.GetFileName(renamedEventArgs.FullPath)));
                }
            }
            catch (Exception e)
            {
                // Any exception from the path check, the FileSystemEventArgs constructor or a
                // listener is logged and swallowed here, so the wrapped monitor's raise returns
                // normally.
                _log.Error(e);
            }
        }

        private void ServiceOnDeletedFileEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && DeletedFileEvent != null)
            {
                DeletedFileEvent(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnCreatedFileEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && CreatedFileEvent != null)
            {
                CreatedFileEvent(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnChangedFileEvent(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            if (IsSuitable(fileSystemEventArgs.FullPath) && ChangedFileEvent != null)
            {
                ChangedFileEvent(this, fileSystemEventArgs);
            }
        }

        private void ServiceOnRenamedFileEvent(object sender, RenamedEventArgs renamedEventArgs)
        {
            try
            {
                if (IsSuitable(renamedEventArgs.FullPath) && IsSuitable(renamedEventArgs.OldFullPath))
                {
                    if (RenamedFileEvent != null)
                    {
                        // Passes the inner service as sender, unlike the other events here, which
                        // pass this wrapper.
                        RenamedFileEvent(sender, renamedEventArgs);
                    }
                }
                else if (IsSuitable(renamedEventArgs.OldFullPath))
                {
                    // The file variant also requires OldName to be non-null before it builds the
                    // delete event, although the event itself is built from OldFullPath.
                    if (DeletedFileEvent != null && renamedEventArgs.OldFullPath != null && Path.GetDirectoryName(renamedEventArgs.OldFullPath) != null && renamedEventArgs.OldName != null)
                    {
                        DeletedFileEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Deleted, Path.GetDirectoryName(renamedEventArgs.OldFullPath), Path.GetFileName(renamedEventArgs.OldFullPath)));
                    }
                }
                else if (IsSuitable(renamedEventArgs.FullPath) && CreatedFileEvent != null && renamedEventArgs.FullPath != null && Path.GetDirectoryName(renamedEventArgs.FullPath) != null && renamedEventArgs.Name != null)
                {
                    CreatedFileEvent(this, new FileSystemEventArgs(WatcherChangeTypes.Created, Path.GetDirectoryName(renamedEventArgs.FullPath), Path.GetFileName(renamedEventArgs.FullPath)));
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// The forbidden-paths service makes the decision. Every handler here uses this method, so
        /// forwarding and any outside caller apply the same rule.
        /// </summary>
        public bool IsSuitable(string path)
        {
            return _forbiddenService.IsSuitable(path);
        }

        public event RenamedEventHandler RenamedFileEvent;
        public event FileSystemEventHandler ChangedFileEvent;
        public event FileSystemEventHandler CreatedFileEvent;
        public event FileSystemEventHandler DeletedFileEvent;

        public event RenamedEventHandler RenamedDirectoryEvent;
        public event FileSystemEventHandler ChangedDirectoryEvent;
        public event FileSystemEventHandler CreatedDirectoryEvent;
        public event FileSystemEventHandler DeletedDirectoryEvent;

        public event FileSystemEventHandler ChangedFileEventEx;
        public event FileSystemEventHandler CreatedFileEventEx;
        public event FileSystemEventHandler DeletedFileEventEx;

        /// <summary>
        /// Subscription state lives only in the wrapped monitor. Subscribing here and unsubscribing
        /// on the wrapped monitor directly, or the reverse, act on the same state.
        /// </summary>
        public void SubscribePath(string path)
        {
            _service.SubscribePath(path);
        }

        public void UnSubscribePath(string path)
        {
            _service.UnSubscribePath(path);
        }

        /// <summary>
        /// This reports the wrapped monitor's subscription state only, not whether events for that
        /// path would pass IsSuitable and reach listeners here.
        /// </summary>
        public bool IsSubscribed(string path)
        {
            return _service.IsSubscribed(path);
        }
    }
}
