using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.FilesShreddingProgressModule.Exceptions;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Properties;
using ShredderUIWpf.FilesShreddingProgressModule.Services;
using ShredderUIWpf.FilesShreddingProgressModule.Views;
using ShredderUIWpf.TrialModule.Views;
using Unity;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.FilesShreddingProgressModule.ViewModels
{
    /// <summary>
    /// The shredding list and its run. Pieces come from the directory explorer and the search
    /// (DiskPiecesSelectionAddedEvent), from drops on the view, and from the folder tree's
    /// checkboxes (DirectoriesSelectionAdded/DeletedEvent). Each listed piece is a copy of its own,
    /// read from disk, with every file under it selected; a piece unchecked inside a listed folder
    /// stays on screen, excluded. A Start request runs the files operation over the list with the
    /// chosen method and the options of ISettingsService. After a run the list waits for a new
    /// session.
    /// </summary>
    public class FilesShreddingProgressViewModel : NotificationObject
    {
        #region Fields
        private readonly ILog _log = LogManager.GetLogger(typeof(FilesShreddingProgressViewModel));
        private readonly IEventAggregator _eventAggregator;
        private readonly IFolderInfoService _folderInfoService;
        private readonly ICacheExtendedService _cacheExtendedService;
        private readonly IWipeService _wipeService;
        private readonly IUnityContainer _container;
        private WipeMethod _method;
        private FileWipeOperation _runningWipe;
        private bool _isShreddingPaused;
        private bool _isNewSessionRequired;
        private ICommand _openCommand;
        #endregion Fields

        #region Constructors
        public FilesShreddingProgressViewModel(IEventAggregator eventAggregator, IFolderInfoService folderInfoService, ICacheExtendedService cacheExtendedService, IWipeService wipeService, IUnityContainer container)
        {
            _eventAggregator = eventAggregator;
            _folderInfoService = folderInfoService;
            _cacheExtendedService = cacheExtendedService;
            _wipeService = wipeService;
            _container = container;
            ShreddingItems = new ObservableCollection<ExtendedDiskPiece>();

            _eventAggregator.GetEvent<DiskPiecesSelectionAddedEvent>().Subscribe(OnDiskPiecesSelectionAddedEventCompleted);
            _eventAggregator.GetEvent<DirectoriesSelectionAddedEvent>().Subscribe(OnDirectoriesSelectionAddedEventCompleted);
            _eventAggregator.GetEvent<DirectoriesSelectionDeletedEvent>().Subscribe(OnDirectoriesSelectionDeletedEventCompleted);
            _eventAggregator.GetEvent<CurrentMethodChangedEvent>().Subscribe(OnCurrentMethodChangedEventCompleted);
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Subscribe(OnShreddingRequestEventCompleted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
        }
        #endregion Constructors

        #region Properties
        public FilesShreddingProgressView View { get; set; }

        /// <summary>
        /// The listed pieces; folders hold their content.
        /// </summary>
        public ObservableCollection<ExtendedDiskPiece> ShreddingItems { get; private set; }

        /// <summary>
        /// Opens a listed file with the program the shell gives it.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null) _openCommand = new DelegateCommand<string>(OnOpenCommandExecuted);
                return _openCommand;
            }
        }

        private static bool IsFilesWorkspaceActive
        {
            get
            {
                // The Folder chapter's workspace list starts with the folders module.
                return ViewManagerService.Instance.ActiveWorkspace == "FoldersModule";
            }
        }
        #endregion Properties

        #region Event handlers
        /// <summary>
        /// Also called by the view for a drop. Publishers may send from any thread, so the list is
        /// changed on the UI thread.
        /// </summary>
        public void OnDiskPiecesSelectionAddedEventCompleted(IEnumerable<DiskPiece> pieces)
        {
            if (pieces == null) return;
            var added = pieces.ToList();
            OnUiThread(() =>
            {
                if (!CanChangeList()) return;
                Recount(added.Select(Include).ToList());
            });
        }

        /// <summary>
        /// A folder checked whole is listed whole; for a partly checked folder its own files follow
        /// their checkboxes (its subfolders send their own events).
        /// </summary>
        private void OnDirectoriesSelectionAddedEventCompleted(FolderInfo folder)
        {
            OnUiThread(() =>
            {
                if (!CanChangeList()) return;
                if (folder.FoldersSelectionState == FoldersSelectionState.CheckedAll)
                {
                    Recount(new[] { Include(folder) });
                    return;
                }
                Recount((folder.SubFiles ?? new ObservableList<FileInfo>())
                    .Select(file => file.IsSelected ? Include(file) : Exclude(file)).ToList());
            });
        }

        private void OnDirectoriesSelectionDeletedEventCompleted(FolderInfo folder)
        {
            OnUiThread(() =>
            {
                if (CanChangeList()) Recount(new[] { Exclude(folder) });
            });
        }

        private void OnCurrentMethodChangedEventCompleted(WipeMethod method)
        {
            _method = method;
        }

        /// <summary>
        /// Start (or ReRun) begins a run when the files workspace is shown; the others act on the
        /// run in progress.
        /// </summary>
        public void OnShreddingRequestEventCompleted(ShreddingRequestState state)
        {
            if (_runningWipe == null)
            {
                if ((state == ShreddingRequestState.Start || state == ShreddingRequestState.ReRun) && IsFilesWorkspaceActive)
                    OnUiThread(BeginShredding);
                return;
            }

            switch (state)
            {
                case ShreddingRequestState.Stop:
                case ShreddingRequestState.Terminate:
                    _runningWipe.Stop();
                    break;
                case ShreddingRequestState.Pause:
                    SetPaused(true);
                    break;
                case ShreddingRequestState.Resume:
                    SetPaused(false);
                    break;
                case ShreddingRequestState.PauseResume:
                    SetPaused(!_isShreddingPaused);
                    break;
            }
        }

        /// <summary>
        /// The list is emptied and opened again; a run still going is stopped.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool obj)
        {
            OnUiThread(() =>
            {
                // A run left behind reports to nothing: only the running one is heard.
                if (_runningWipe != null)
                {
                    _runningWipe.Stop();
                    _runningWipe = null;
                }
                foreach (var item in Flatten(ShreddingItems)) _cacheExtendedService.RemoveDiskPiece(item.DiskPiece);
                ShreddingItems.Clear();
                _isNewSessionRequired = false;
                _isShreddingPaused = false;
                _log.Info("New files shredding session");
            });
        }

        private void OnOpenCommandExecuted(string path)
        {
            try
            {
                Process.Start(path);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        #endregion Event handlers

        #region The list
        private bool CanChangeList()
        {
            if (_runningWipe == null && !_isNewSessionRequired) return true;
            MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.Ok, Resources.Warning, Resources.Unable_to_add);
            return false;
        }

        /// <summary>
        /// A piece already known (listed, or inside a listed folder) is included again; a new one
        /// is listed, taking the place of the listed pieces inside it. Returns the list entry whose
        /// sizes are to be recounted, if any.
        /// </summary>
        private ExtendedDiskPiece Include(DiskPiece piece)
        {
            var entry = _cacheExtendedService.GetExtendedDiskPiece(piece);
            if (entry != null)
            {
                SetExcluded(entry, false);
                return Top(entry);
            }
            if (ShreddingItems.Any(u => IsInside(piece.Path, u.DiskPiece.Path)))
            {
                // Inside a listed folder but not read with it (hidden, or made since).
                _log.Info(string.Format(Resources.Shredding_Item_Missed_Message, piece.Path));
                return null;
            }
            foreach (var inner in ShreddingItems.Where(u => IsInside(u.DiskPiece.Path, piece.Path)).ToList())
                RemoveTop(inner);

            var added = piece is FolderInfo ? NewFolder(piece.Path) : NewFile(piece.Path);
            if (added != null) ShreddingItems.Add(added);
            return null;
        }

        /// <summary>
        /// A listed piece leaves the list; a piece inside a listed folder is excluded from it; the
        /// pieces listed inside an unlisted folder leave with it. Returns the list entry whose sizes
        /// are to be recounted, if any.
        /// </summary>
        private ExtendedDiskPiece Exclude(DiskPiece piece)
        {
            var entry = _cacheExtendedService.GetExtendedDiskPiece(piece);
            if (entry == null)
            {
                foreach (var inner in ShreddingItems.Where(u => IsInside(u.DiskPiece.Path, piece.Path)).ToList())
                    RemoveTop(inner);
                return null;
            }
            if (entry.ParentExtendedFolderInfo == null)
            {
                RemoveTop(entry);
                return null;
            }
            SetExcluded(entry, true);
            return Top(entry);
        }

        private ExtendedDiskPiece NewFolder(string path)
        {
            var folder = _folderInfoService.GetFolderInfoByPath(path);
            if (folder == null) return null;
            _folderInfoService.RefreshFolderRecursiveWithRest(folder, true, false);
            var extended = Build(folder, null);
            Recount(extended);
            return extended;
        }

        private ExtendedDiskPiece NewFile(string path)
        {
            try
            {
                return Build(_folderInfoService.GetFileInfoByPath(path), null);
            }
            catch (Exception e)
            {
                _log.Error(e);
                return null;
            }
        }

        /// <summary>
        /// The extended tree of a piece, every file selected, each node known to the cache.
        /// </summary>
        private ExtendedDiskPiece Build(DiskPiece piece, ExtendedFolderInfo parent)
        {
            var file = piece as FileInfo;
            if (file != null)
            {
                file.IsSelected = true;
                var extendedFile = new ExtendedFileInfo { DiskPiece = file, ParentExtendedFolderInfo = parent };
                _cacheExtendedService.SetFileInfoByExtended(file, extendedFile);
                return extendedFile;
            }

            var folder = (FolderInfo)piece;
            var extendedFolder = new ExtendedFolderInfo { DiskPiece = folder, ParentExtendedFolderInfo = parent };
            var content = new ObservableList<ExtendedDiskPiece>();
            foreach (var subFolder in folder.SubFolders ?? new ObservableList<FolderInfo>()) content.Add(Build(subFolder, extendedFolder));
            foreach (var subFile in folder.SubFiles ?? new ObservableList<FileInfo>()) content.Add(Build(subFile, extendedFolder));
            extendedFolder.Content = content;
            _cacheExtendedService.SetFolderInfoByExtended(folder, extendedFolder);
            return extendedFolder;
        }

        /// <summary>
        /// An excluded file is unselected, so it counts in no size and its progress in none.
        /// </summary>
        private static void SetExcluded(ExtendedDiskPiece piece, bool excluded)
        {
            foreach (var item in Flatten(new[] { piece }))
            {
                item.IsExcludedFromShredding = excluded;
                var file = item.DiskPiece as FileInfo;
                if (file != null) file.IsSelected = !excluded;
            }
        }

        /// <summary>
        /// Recounts each changed list entry once, however many of its pieces changed.
        /// </summary>
        private static void Recount(IEnumerable<ExtendedDiskPiece> changed)
        {
            foreach (var top in changed.Where(u => u != null).Distinct())
                Recount(top);
        }

        /// <summary>
        /// Sets the selected size of each folder from what it holds, and returns the piece's.
        /// </summary>
        private static long Recount(ExtendedDiskPiece piece)
        {
            var folder = piece as ExtendedFolderInfo;
            if (folder != null) folder.SelectedSize = folder.Content.Sum(u => Recount(u));
            return piece.SelectedSize;
        }

        private void RemoveTop(ExtendedDiskPiece entry)
        {
            ShreddingItems.Remove(entry);
            foreach (var item in Flatten(new[] { entry })) _cacheExtendedService.RemoveDiskPiece(item.DiskPiece);
        }

        private static ExtendedDiskPiece Top(ExtendedDiskPiece piece)
        {
            while (piece.ParentExtendedFolderInfo != null) piece = piece.ParentExtendedFolderInfo;
            return piece;
        }

        /// <summary>
        /// Every piece, each folder before what it holds.
        /// </summary>
        private static IEnumerable<ExtendedDiskPiece> Flatten(IEnumerable<ExtendedDiskPiece> pieces)
        {
            foreach (var piece in pieces)
            {
                yield return piece;
                if (piece.Content != null)
                    foreach (var inner in Flatten(piece.Content)) yield return inner;
            }
        }

        private static bool IsInside(string path, string folder)
        {
            return path.StartsWith(folder.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
        #endregion The list

        #region The run
        /// <summary>
        /// The files not excluded go to the operation, and the folders that hold nothing excluded;
        /// the index of each progress report is the item's place in runItems.
        /// </summary>
        private void BeginShredding()
        {
            if (_isNewSessionRequired)
            {
                MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.Ok, Resources.Warning, Resources.Shredding_Need_NewSession_Opened);
                return;
            }
            var included = Flatten(ShreddingItems).Where(u => !u.IsExcludedFromShredding).ToList();
            var files = included.OfType<ExtendedFileInfo>().ToList();
            var folders = included.OfType<ExtendedFolderInfo>().ToList();
            var runItems = _wipeService.GetRunOrder<ExtendedDiskPiece>(files, folders.Where(u => !Flatten(new[] { u }).Any(c => c.IsExcludedFromShredding)));
            if (runItems.Count == 0) return;

            FileWipeOperation operation;
            try
            {
                operation = _wipeService.CreateOperation(_method, runItems.Select(u => u.DiskPiece.Path));
            }
            catch (ShreddingException e)
            {
                MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.Ok, Resources.Start_Shredding, e.Message);
                return;
            }
            if (MessageBox.ShowModal(MessageBoxType.Question, MessageButtons.YesNo, Resources.Start_Shredding, Resources.Start_Shredding_Message) != MessageBoxResult.Yes)
                return;
            // The trial gate: false leaves the list as it is.
            if (!_container.Resolve<RegistrationForm>().InitRegDialog())
                return;

            var method = _method;
            _log.InfoFormat("Files shredding started: {0} items, method {1}", runItems.Count, method.Name);
            _runningWipe = operation;
            _isShreddingPaused = false;
            operation.OnProgress += progress => OnProgress(operation, runItems, files.Count, folders.Count, method.Name, progress);
            operation.OnCompleted += e => OnUiThread(() => OnCompleted(operation, runItems, files.Count, folders.Count, method.Name, e));
            operation.RunWorkerAsync();
            Publish(ShreddingState.Began);
        }

        /// <summary>
        /// Runs on the operation's thread; the rows' properties are bound, so their changes reach
        /// the view from here.
        /// </summary>
        private void OnProgress(FileWipeOperation operation, IList<ExtendedDiskPiece> runItems, int files, int folders, string method, Progress progress)
        {
            if (operation != _runningWipe) return;
            try
            {
                var item = runItems[progress.FileProgress.CurrentNumber];
                if (item is ExtendedFileInfo) item.Process = progress.FileProgress.CurrentProgress;
                item.Status = progress.FileProgress.StatusCode;
                item.ErrorMessage = progress.FileProgress.ErrorMessage;
                _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Publish(new ChangedOverallProgressEventArgs(
                    item.DiskPiece.Path, progress.OverallProgress.CurrentProgress, progress.OverallProgress.EstimatedTime, files, folders, method, false));
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private void OnCompleted(FileWipeOperation operation, IList<ExtendedDiskPiece> runItems, int files, int folders, string method, RunWorkerCompletedEventArgs e)
        {
            if (operation != _runningWipe) return;
            _runningWipe = null;
            _isNewSessionRequired = true;
            // Items the run did not reach, when it was stopped.
            foreach (var item in runItems.Where(u => u.Status == WipeStatus.Unknown)) item.Status = WipeStatus.Stopped;

            if (e.Error == null && !e.Cancelled)
                _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Publish(new ChangedOverallProgressEventArgs("", 100, null, files, folders, method, false));
            Publish(ShreddingState.Ended);
            _log.Info("Files shredding completed");

            if (e.Error != null)
            {
                _log.Error(e.Error);
                MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.Ok, Resources.Error, e.Error.Message);
                return;
            }
            MessageBox.ShowModal(MessageBoxType.Information, MessageButtons.Ok, Resources.Notification, Resources.Shredding_completed);
        }

        private void SetPaused(bool paused)
        {
            if (paused) _runningWipe.Pause();
            else _runningWipe.Resume();
            _isShreddingPaused = paused;
            Publish(paused ? ShreddingState.Suspended : ShreddingState.Resumed);
        }

        private void Publish(ShreddingState state)
        {
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg { Source = ShreddingSource.FilesAndFolders, State = state });
        }

        /// <summary>
        /// Without a WPF application (no dispatcher) the action runs at once.
        /// </summary>
        private static void OnUiThread(Action action)
        {
            if (Application.Current == null) action();
            else Application.Current.Dispatcher.BeginInvoke(action);
        }
        #endregion The run
    }
}
