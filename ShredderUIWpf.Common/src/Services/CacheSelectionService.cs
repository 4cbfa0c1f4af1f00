using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    /// <summary>
    /// Changes the selection of folder trees off the UI thread. Every change is a task on one
    /// folder, run one after another in the order asked; selecting or deselecting everything
    /// cancels the tasks still waiting, whose result it would overwrite. With fireEvent each
    /// changed folder is published as added to or deleted from the selection.
    /// </summary>
    public class CacheSelectionService : ICacheSelectionService
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(CacheSelectionService));
        private readonly IEventAggregator _eventAggregator;
        private readonly IFolderInfoService _folderInfoService;
        private readonly List<TaskDescriptor> _tasks = new List<TaskDescriptor>();
        private Task _lastTask = Task.FromResult(0);

        public CacheSelectionService(IEventAggregator eventAggregator, IFolderInfoService folderInfoService)
        {
            _eventAggregator = eventAggregator;
            _folderInfoService = folderInfoService;
        }

        /// <summary>
        /// A folder's own checkbox toggles it with all it holds. For a single file the file has
        /// already changed, and only the folder's new state is published.
        /// </summary>
        public void ProcessFolderInfoChanges(FolderInfo folderInfo, bool fireEvent, bool singlefile, bool deselect = false)
        {
            if (singlefile)
            {
                Enqueue(folderInfo, deselect ? TaskKind.Deselect : TaskKind.Select, (d, fire) => Publish(d.Folder, fire), fireEvent);
            }
            else
            {
                Enqueue(folderInfo, folderInfo.FoldersSelectionState == FoldersSelectionState.CheckedAll ? TaskKind.Deselect : TaskKind.Select, Toggle, fireEvent);
            }
        }

        public void ProcessFolderInfoAllFilesSelected(FolderInfo folderInfo, bool deselect)
        {
            Enqueue(folderInfo, deselect ? TaskKind.Deselect : TaskKind.Select, SetAllFiles, true);
        }

        public void SelectFolderInfoEntirely(List<FolderInfo> folders, bool fireEvent)
        {
            CancelWaitingTasks();
            foreach (FolderInfo folder in folders)
            {
                Enqueue(folder, TaskKind.SelectAll, Select, fireEvent);
            }
        }

        public void DeselectFolderInfoEntirely(List<FolderInfo> folders, bool fireEvent)
        {
            CancelWaitingTasks();
            foreach (FolderInfo folder in folders)
            {
                Enqueue(folder, TaskKind.DeselectAll, Deselect, fireEvent);
            }
        }

        public void InvertFolderInfoEntirely(List<FolderInfo> folders, bool fireEvent)
        {
            foreach (FolderInfo folder in folders)
            {
                Enqueue(folder, TaskKind.InvertAll, Invert, fireEvent);
            }
        }

        private void Enqueue(FolderInfo folder, TaskKind kind, CacheSelectionTaskDelegate work, bool fireEvent)
        {
            var descriptor = new TaskDescriptor
            {
                Folder = folder,
                KindOfTask = kind,
                Status = Status.None,
                TokenSource = new CancellationTokenSource()
            };
            lock (_tasks)
            {
                _tasks.Add(descriptor);
                // Chained without the token, so a cancelled task still waits for the one before it
                // and the order holds.
                _lastTask = descriptor.ExecutedTask = _lastTask.ContinueWith(t => Run(descriptor, work, fireEvent));
            }
        }

        private void CancelWaitingTasks()
        {
            lock (_tasks)
            {
                foreach (TaskDescriptor descriptor in _tasks)
                {
                    descriptor.TokenSource.Cancel();
                }
            }
        }

        private void Run(TaskDescriptor descriptor, CacheSelectionTaskDelegate work, bool fireEvent)
        {
            try
            {
                if (!descriptor.TokenSource.IsCancellationRequested)
                {
                    descriptor.Status = Status.Running;
                    work(descriptor, fireEvent);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            finally
            {
                descriptor.Status = Status.Done;
                lock (_tasks)
                {
                    _tasks.Remove(descriptor);
                }
            }
        }

        private void Toggle(TaskDescriptor descriptor, bool fireEvent)
        {
            if (descriptor.Folder.FoldersSelectionState == FoldersSelectionState.CheckedAll)
            {
                Deselect(descriptor, fireEvent);
            }
            else
            {
                Select(descriptor, fireEvent);
            }
        }

        /// <summary>
        /// The folder's state passes down to every loaded folder and file below it.
        /// </summary>
        private void Select(TaskDescriptor descriptor, bool fireEvent)
        {
            LoadSubFolders(descriptor.Folder);
            descriptor.Folder.FoldersSelectionState = FoldersSelectionState.CheckedAll;
            Publish(descriptor.Folder, fireEvent);
        }

        private void Deselect(TaskDescriptor descriptor, bool fireEvent)
        {
            descriptor.Folder.FoldersSelectionState = FoldersSelectionState.Unchecked;
            Publish(descriptor.Folder, fireEvent);
        }

        private void Invert(TaskDescriptor descriptor, bool fireEvent)
        {
            Invert(descriptor.Folder, descriptor.TokenSource.Token, fireEvent);
            Publish(descriptor.Folder, fireEvent);
        }

        /// <summary>
        /// A wholly checked or unchecked folder flips as a whole; a partly checked one flips each
        /// of its files and folders, and each of those folders is published, since a partly
        /// checked folder's own event tells only of its files.
        /// </summary>
        private void Invert(FolderInfo folder, CancellationToken token, bool fireEvent)
        {
            token.ThrowIfCancellationRequested();
            switch (folder.FoldersSelectionState)
            {
                case FoldersSelectionState.CheckedAll:
                    folder.FoldersSelectionState = FoldersSelectionState.Unchecked;
                    break;
                case FoldersSelectionState.Unchecked:
                    LoadSubFolders(folder);
                    folder.FoldersSelectionState = FoldersSelectionState.CheckedAll;
                    break;
                default:
                    if (folder.SubFiles != null)
                    {
                        foreach (var file in folder.SubFiles)
                        {
                            file.IsSelected = !file.IsSelected;
                        }
                    }
                    if (folder.SubFolders != null)
                    {
                        foreach (var subFolder in folder.SubFolders)
                        {
                            Invert(subFolder, token, fireEvent);
                            // The placeholder of a folder never opened has no path.
                            if (subFolder.Path != null)
                            {
                                Publish(subFolder, fireEvent);
                            }
                        }
                    }
                    break;
            }
        }

        private void SetAllFiles(TaskDescriptor descriptor, bool fireEvent)
        {
            if (descriptor.Folder.SubFiles != null)
            {
                foreach (var file in descriptor.Folder.SubFiles)
                {
                    file.IsSelected = descriptor.KindOfTask == TaskKind.Select;
                }
            }
            Publish(descriptor.Folder, fireEvent);
        }

        /// <summary>
        /// A folder never opened has no subfolders yet; they are read one level deep, so the
        /// counts of the selection include them.
        /// </summary>
        private void LoadSubFolders(FolderInfo folder)
        {
            if (folder.SubFolders == null && folder.Path != null)
            {
                _folderInfoService.RefreshFolderRecursiveWithRest(folder, false, false);
            }
        }

        private void Publish(FolderInfo folder, bool fireEvent)
        {
            if (!fireEvent)
            {
                return;
            }
            if (folder.FoldersSelectionState == FoldersSelectionState.Unchecked)
            {
                _eventAggregator.GetEvent<DirectoriesSelectionDeletedEvent>().Publish(folder);
            }
            else
            {
                _eventAggregator.GetEvent<DirectoriesSelectionAddedEvent>().Publish(folder);
            }
        }
    }
}
