/*
 * Drives the folder tree and file list. It loads the cached roots on a pool thread and reacts to
 * expand, collapse and tree selection through the static FolderInfo.PropertyChangedStatic event.
 * Expanding a folder fills it and puts its children under automatic refresh, while collapsing
 * releases them; SubFolders_CollectionChanged keeps those subscriptions in step and repositions
 * the opened folder when it is removed. Checkbox clicks and bulk selection commands go to the
 * file-system cache service. After shredding has begun, they run only once it has ended and the
 * user accepts a new session, which is tracked by two flags set from shredding and new-session
 * events.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.FoldersModule.Repositories;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using ShredderUIWpf.FoldersModule.Controls.TreeView;
using ShredderUIWpf.FoldersModule.Views;

namespace ShredderUIWpf.FoldersModule.ViewModels
{
    public class FoldersViewModel : NotificationObject
    {
        private ISelectionCommandRepository _selectionCommandRepository;
        private IFileSystemCacheService _fileSystemCacheService;
        private IFolderInfoService _folderInfoService;
        public IEventAggregator _eventAggregator;
        /// <summary>
        /// view reference
        /// </summary>
        public FoldersView View { get; set; }
        private IEnumerable<SelectionCommand> _selectionCommands;
        private SelectionCommand _selectionCommand;
        private ICommand _checkBoxClickCommand;
        private ICommand _fileCheckBoxClickCommand;
        private ICommand _exploreFolderButtonClickCommand;
        private IAutomaticRefresherService _automaticRefresherService;
        /// <summary>
        /// The folder the explorer currently shows; its IsOpened flag is set while it holds this
        /// role and cleared when another folder replaces it.
        /// </summary>
        private FolderInfo _openedFolderInfo;
        /// <summary>
        /// Set when shredding begins and cleared only by a new session; while it is set, selection
        /// changes are refused unless _isNewSessionReady is also set.
        /// </summary>
        private bool _isShreddingInProgress;
        private bool _isBusy;
        /// <summary>
        /// Counts expand or collapse handlers under way; IsBusy is cleared only when this drops
        /// back to zero.
        /// </summary>
        private int _busyCount;
        private ObservableList<FolderInfo> _folderInfos;
        /// <summary>
        /// Set when shredding ends; together with _isShreddingInProgress it lets a selection change
        /// proceed after the user confirms a new session.
        /// </summary>
        private bool _isNewSessionReady;
        private FolderInfo _selectedTreeItem;

        public FoldersViewModel(
            ISelectionCommandRepository selectionCommandRepository,
            IEventAggregator eventAggregator,
            IFolderInfoService folderInfoService,
            IFileSystemCacheService fileSystemCacheService,
            IAutomaticRefresherService automaticRefresherFolderModuleService,
            IDiskService diskService)
        {
            _fileSystemCacheService = fileSystemCacheService;
            _selectionCommandRepository = selectionCommandRepository;
            _folderInfoService = folderInfoService;
            _automaticRefresherService = automaticRefresherFolderModuleService;
            _eventAggregator = eventAggregator;
            ShreddingInfo = new ShreddingInfo();
            SelectionCommands = _selectionCommandRepository.GetSelectionCommands();
            // The first repository entry (Choise) becomes the starting command; the overridden
            // RaisePropertyChanged ignores Choise, so this assignment queues no selection change.
            SelectionCommand = SelectionCommands.First();
            _eventAggregator.GetEvent<FolderExploreRequestEvent>().Subscribe(OnFolderExploreRequestEventExecuted);
            _eventAggregator.GetEvent<FolderExploreEvent>().Subscribe(OnFolderExploreEventExecuted);
            _eventAggregator.GetEvent<SynchronizeFoldersRequestEvent>().Subscribe(OnSynchronizeFoldersRequestEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<DirectoriesSelectionDeletedEvent>().Subscribe(OnDirectoriesSelectionDeletedEventCompleted);
            
            // The static event carries property changes from every FolderInfo instance, so expand
            // and selection changes anywhere in the tree reach FolderInfo_PropertyChanged.
            FolderInfo.PropertyChangedStatic +=new EventHandler<PropertyChangedEventArgs>(FolderInfo_PropertyChanged);
            RequestRoot();
        }

        private void RequestRoot()
        {
            // The root list is fetched on a pool thread so the constructor returns without
            // waiting; FolderInfos is assigned and raises its notification on that thread.
            ThreadPool.QueueUserWorkItem((u) =>
            {
                FolderInfos = _fileSystemCacheService.Root;
                foreach(var e in FolderInfos)
                {
                    // Each root's subfolder collection is watched for additions and removals, and
                    // each root's own property changes feed the selection and count handling in
                    // folder_PropertyChanged.
                    e.SubFolders.ObservableCollection.CollectionChanged += SubFolders_CollectionChanged;
                    e.PropertyChanged += folder_PropertyChanged;
                }
            });
        }

        private void folder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only root entries are inspected. Any root whose state is not Unchecked reports
            // true.
            if(e.PropertyName=="FoldersSelectionState")
            {
                _eventAggregator.GetEvent<AnyFilesToShreddingSelectedChangedEvent>().Publish(FolderInfos.Any(u=>u.FoldersSelectionState != FoldersSelectionState.Unchecked));
            }
            // The disk tree holds every selected file; the other roots are grafted into it.
            if (e.PropertyName == "Count")
            {
                ShreddingInfo.FilesCount = _fileSystemCacheService.MyComputer.Count;
            }
        }

        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            // Began sets the in-progress flag and returns; Ended marks the session as ready to be
            // replaced; any other state leaves both flags unchanged.
            if(arg.State==ShreddingState.Began)
            {
                _isShreddingInProgress = true;
                return;
            }
            if (arg.State == ShreddingState.Ended)
            {
                _isNewSessionReady = true;
            }
        }

        private void OnStartNewSessionEventExecuted(bool res)
        {
            // Clearing both flags lets checkbox clicks and selection commands run directly again.
            _isShreddingInProgress = false;
            _isNewSessionReady = false;
        }

        /// <summary>
        /// Reacts to two properties raised by any folder: IsExpanded loads or releases children,
        /// and IsTreeItemSelected points the details list at the folder's files.
        /// </summary>
        void FolderInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FolderInfo pivot = sender as FolderInfo;
            
            if (e.PropertyName == "IsExpanded")
            {
                // The counter, not IsBusy alone, decides when busy ends. For example, if two
                // handlers overlap, the count goes to 2; when the first finishes it drops to 1 and
                // IsBusy stays true until the second brings it to 0.
                Interlocked.Increment(ref _busyCount);
                IsBusy = true;
                if (pivot.IsExpanded)
                {
                    // Folders with no loading or unloading under way are filled on expand. Each
                    // child is then put under automatic refresh, and its SubFolders collection is
                    // watched, so folders added or removed later are tracked too.
                    if (pivot.FolderInfoState == FolderInfoState.None)
                    {
                            if (pivot.Path != null)
                            {
                                // A folder without a path, such as the root entry, is not
                                // refreshed from disk, but its existing children are still
                                // subscribed below.
                                FillSubSubFolders(pivot);
                            }
                            if (pivot.SubFolders != null)
                            {
                                foreach (var u in pivot.SubFolders)
                                {
                                    _automaticRefresherService.SubscribeFolderInfo(u);
                                    if (u.SubFolders != null)
                                    {
                                        u.SubFolders.ObservableCollection.CollectionChanged += SubFolders_CollectionChanged;
                                    }
                                }
                            }
                    }
                }
                else
                {
                    // Collapsing undoes the expand whatever the folder's FolderInfoState: each
                    // child leaves automatic refresh and its SubFolders collection is no longer
                    // watched.
                    if (pivot.SubFolders != null)
                    {
                        foreach (var u in pivot.SubFolders)
                        {
                            _automaticRefresherService.UnSubscribeFolderInfo(u);
                            if (u.SubFolders != null)
                            {
                                u.SubFolders.ObservableCollection.CollectionChanged -= SubFolders_CollectionChanged;
                            }
                        }
                    }
                }
                Interlocked.Decrement(ref _busyCount);
                if (_busyCount == 0)
                {
                    IsBusy = false;
                }
            }

            // Only the newly selected item counts: the tree clears the old item's flag after
            // setting the new one's, and that clear must not bring back the old folder's files.
            if (e.PropertyName == "IsTreeItemSelected" && pivot.IsTreeItemSelected)
            {
                SelectedTreeItem = pivot;
                // View is dereferenced without a check, so it has to be assigned before the first
                // tree selection arrives.
                ListView lv = View.lvDetails;
                if (lv != null)
                {
                    if (pivot.SubFiles != null && pivot.SubFiles.Count > 0)
                    {
                        // Removing the handler before adding it keeps the file collection hooked
                        // exactly once, even when the same folder is selected repeatedly;
                        // SubFolders_CollectionChanged filters on FolderInfo, so file changes pass
                        // through it without effect.
                        pivot.SubFiles.ObservableCollection.CollectionChanged -= SubFolders_CollectionChanged;
                        lv.ItemsSource = pivot.SubFiles.ObservableCollection;
                        pivot.SubFiles.ObservableCollection.CollectionChanged += SubFolders_CollectionChanged;
                    }
                    else
                    {
                        // An empty or missing file list clears the details view instead of leaving
                        // the previous folder's files on screen.
                        lv.ItemsSource = null;
                    }

                    lv.UpdateLayout();
                }
            }
        }

        public IEnumerable<SelectionCommand> SelectionCommands
        {
            get { return _selectionCommands; }
            set
            {
                _selectionCommands = value;
                RaisePropertyChanged(() => SelectionCommands);
            }
        }

        public SelectionCommand SelectionCommand
        {
            get { return _selectionCommand; }
            // Assigning any command other than Choise queues that command through the overridden
            // RaisePropertyChanged; ChangeSelection then resets the value to Choise.
            set
            {
                _selectionCommand = value;
                RaisePropertyChanged(() => SelectionCommand);
            }
        }

        /// <summary>
        /// The folder last selected in the tree.
        /// </summary>
        public FolderInfo SelectedTreeItem
        {
            // Set from FolderInfo_PropertyChanged whenever a folder reports IsTreeItemSelected as
            // true; it is never cleared to null by this class.
            get { return _selectedTreeItem; }
            set
            {
                _selectedTreeItem = value;
                RaisePropertyChanged(() => SelectedTreeItem);
            }
        }

        /// <summary>
        /// Selected-file count shown in the toolbar.
        /// </summary>
        public ShreddingInfo ShreddingInfo { get; private set; }

        public ObservableList<FolderInfo> FolderInfos
        {
            get { return _folderInfos; }
            set
            {
                _folderInfos = value;
                RaisePropertyChanged(() => FolderInfos);
            }
        }

        public ICommand CheckBoxClickCommand
        {
            get
            {
                // Commands are created on first access and cached, so every binding gets the same
                // instance.
                return _checkBoxClickCommand ?? (_checkBoxClickCommand = new DelegateCommand<FolderInfo>(OnCheckBoxClickCommandExecuted));
            }
        }

        public ICommand FileCheckBoxClickCommand
        {
            get
            {
                return _fileCheckBoxClickCommand ?? (_fileCheckBoxClickCommand = new DelegateCommand<FileInfo>(OnFileCheckBoxClickCommandExecuted));
            }
        }
        public ICommand ExploreFolderButtonClickCommand
        {
            get
            {
                return _exploreFolderButtonClickCommand ?? (_exploreFolderButtonClickCommand = new DelegateCommand<FolderInfo>(OnExploreFolderButtonClickCommandExecuted));
            }
        }
        public void OnFolderExploreRequestEventExecuted(string path)
        {
                // The requested path is wrapped in a new FolderInfo and resolved against the
                // MyComputer tree; the folder returned is republished as FolderExploreEvent, which
                // OnFolderExploreEventExecuted in this class also handles.
                var res = _automaticRefresherService.PositionOnAvailableFolder(_fileSystemCacheService.MyComputer, new FolderInfo { Path = path });
                _eventAggregator.GetEvent<FolderExploreEvent>().Publish(res);
        }

        public void OnFolderExploreEventExecuted(FolderInfo folderInfo)
        {
            // The previous folder loses its IsOpened flag before the lookup, so if the lookup
            // returns null, no folder stays flagged and _openedFolderInfo becomes null.
            if (_openedFolderInfo != null)
            {
                _openedFolderInfo.IsOpened = false;
            }
            _openedFolderInfo = _automaticRefresherService.PositionOnAvailableFolder(_fileSystemCacheService.MyComputer, folderInfo);
            if (_openedFolderInfo != null)
            {
                // The flag, expansion and tree selection are applied in this order to the folder
                // the lookup returned, not to the argument passed in.
                _openedFolderInfo.IsOpened = true;
                _openedFolderInfo.UpdateExpand();
                _openedFolderInfo.IsTreeItemSelected = true;
            }
        }

        /// <summary>
        /// Find in tree view: selects again the folder that the directory explorer shows.
        /// </summary>
        public void OnSynchronizeFoldersRequestEventExecuted(bool arg)
        {
            // Does nothing until some folder has been opened; otherwise it repeats the lookup for
            // the same folder.
            if (_openedFolderInfo != null)
            {
                OnFolderExploreEventExecuted(_openedFolderInfo);
            }
        }

        public void OnDirectoriesSelectionDeletedEventCompleted(FolderInfo folderInfo)
        {
        }

        /// <summary>
        /// New folders are subscribed, along with the folders later added to their SubFolders. A
        /// removed folder is unsubscribed entirely, and its path with a separator after it is the
        /// prefix that decides whether the open folder was inside it. For example, removing C:\Data
        /// while C:\Data\Docs is open triggers repositioning; C:\Database stays open.
        /// </summary>
        private void SubFolders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Only FolderInfo items are handled, so file collections hooked to this handler
                // add no subscriptions.
                if (e.NewItems.OfType<FolderInfo>().Any())
                {
                    foreach (var q in e.NewItems.OfType<FolderInfo>())
                    {
                        _automaticRefresherService.SubscribeFolderInfo(q);
                        if (q.SubFolders != null)
                        {
                            q.SubFolders.ObservableCollection.CollectionChanged += SubFolders_CollectionChanged;
                        }
                    }
                }
            }
            if (e.OldItems != null)
            {
                bool shouldChange = false;
                if (e.OldItems.OfType<FolderInfo>().Any())
                {

                    foreach (var q in e.OldItems.OfType<FolderInfo>())
                    {
                        // Removed folders without a path are neither compared with the opened
                        // folder nor unsubscribed.
                        if (q.Path != null)
                        {
                            // The identity check covers the opened folder itself. Trimming and
                            // then appending one separator makes C:\Data and C:\Data\ both give
                            // the prefix C:\Data\, so only true descendants match.
                            if (_openedFolderInfo == q || (_openedFolderInfo != null && _openedFolderInfo.Path != null && _openedFolderInfo.Path.StartsWith(q.Path.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar)))
                            {
                                shouldChange = true;
                            }
                            if (q.SubFolders != null)
                            {
                                q.SubFolders.ObservableCollection.CollectionChanged -= SubFolders_CollectionChanged;
                            }
                            _automaticRefresherService.UnSubscribeEntirelyFolderInfo(q);
                        }
                    }
                }
                // Repositioning runs at most once per change event, however many removed folders
                // matched.
                if (shouldChange)
                {
                    OnFolderExploreEventExecuted(_openedFolderInfo);
                    // By this point the previous call has reassigned _openedFolderInfo to the
                    // folder it found, so the event carries the new position.
                    OnExploreFolderButtonClickCommandExecuted(_openedFolderInfo);
                }
            }
        }

        public void OnExploreFolderButtonClickCommandExecuted(FolderInfo folderInfo)
        {
            // The root entry, which has no path, is published as null rather than as a folder
            // to explore.
            if (folderInfo != null && folderInfo.FolderType == FolderTypeEnum.Root)
            {
                folderInfo = null;
            }
            _eventAggregator.GetEvent<FolderExploreEvent>().Publish(folderInfo);
        }


        public void OnCheckBoxClickCommandExecuted(FolderInfo folderInfo)
        {
            // Outside shredding the click goes straight to ProcessItem. During shredding it is
            // ignored until shredding has ended, and then it proceeds only if the user confirms a
            // new session.
            if (!_isShreddingInProgress)
            {
                _fileSystemCacheService.ProcessItem(folderInfo);
            }
            else if(_isNewSessionReady)
            {
                var res = MessageBox.ShowModal(MessageBoxType.WarningMessage, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                if (res == MessageBoxResult.Yes)
                {
                    // Publishing the new session also reaches OnStartNewSessionEventExecuted
                    // through this class's own subscription, which clears both flags before the
                    // item is processed.
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    _fileSystemCacheService.ProcessItem(folderInfo);
                }
            }
        }
        public void OnFileCheckBoxClickCommandExecuted(FileInfo fileInfo)
        {
            // Files without a parent, or whose parent lists no files, are ignored.
            if (fileInfo.Parent == null)
            {
                return;
            }
            if (fileInfo.Parent.SubFiles == null || (fileInfo.Parent.SubFiles != null && fileInfo.Parent.SubFiles.Count == 0))
            {
                return;
            }

            // The same three-way gate as the folder checkbox: immediate outside shredding, ignored
            // while shredding runs, and confirmed by the user once it has ended.
            if (!_isShreddingInProgress)
            {
                fileInfo.IsSelected = !fileInfo.IsSelected;
                // The second argument is the file's selection state from before the toggle. For
                // example, checking an unchecked file sets IsSelected to true and passes false.
                _fileSystemCacheService.ProcessSingleItem(fileInfo.Parent, !fileInfo.IsSelected);
            }
            else if (_isNewSessionReady)
            {
                var res = MessageBox.ShowModal(MessageBoxType.WarningMessage, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                if (res == MessageBoxResult.Yes)
                {
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    fileInfo.IsSelected = !fileInfo.IsSelected;
                    _fileSystemCacheService.ProcessSingleItem(fileInfo.Parent, !fileInfo.IsSelected);
                }
            }
        }

        private IEnumerable<FileInfo> GetAllSubFiles(IEnumerable<FolderInfo> folderInfos)
        {
            // Collects the selected files of the given folders and, recursively, of all their
            // subfolders; Union drops duplicates. Every folder reached must have non-null SubFiles
            // and SubFolders, since both are enumerated without a check.
            return folderInfos.SelectMany(u => u.SubFiles.Where(s => s.IsSelected)).Union(folderInfos.SelectMany(i => GetAllSubFiles(i.SubFolders)));
        }

        /// <summary>
        /// Applies the state depth-first to every descendant, but not to folderInfo itself; a
        /// folder whose SubFolders is null ends that branch.
        /// </summary>
        private void SetSelectionsForAllSubDirectories(FolderInfo folderInfo, FoldersSelectionState foldersSelectionState)
        {
            if (folderInfo.SubFolders != null)
            {
                foreach (var u in folderInfo.SubFolders)
                {
                    u.FoldersSelectionState = foldersSelectionState;
                    SetSelectionsForAllSubDirectories(u, foldersSelectionState);
                }
            }
        }

        /// <summary>
        /// Only SelectionCommand changes do extra work here; null or Choise stops early.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            if (propertyName == "SelectionCommand")
            {
                if (SelectionCommand != null)
                {
                    if (SelectionCommand.SelectionCommandType == SelectionCommandType.Choise)
                    {
                        return;
                    }

                    // BeginInvoke defers the command to the dispatcher, so it runs after the
                    // current property change has finished notifying bindings, and the reset to
                    // Choise in ChangeSelection does not happen inside this notification.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(StartSessionIfNeed));
                }
            }
        }


        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Uses the same gate as the checkbox handlers: run immediately outside shredding, or,
        /// after shredding has ended, only when the user accepts a new session.
        /// </summary>
        private void StartSessionIfNeed()
        {
            if (!_isShreddingInProgress)
            {
                ChangeSelection();
            }
            else if (_isNewSessionReady)
            {
                var res = MessageBox.ShowModal(MessageBoxType.WarningMessage, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                if (res == MessageBoxResult.Yes)
                {
                    // The published event clears both flags through this class's own subscription
                    // before ChangeSelection runs.
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    ChangeSelection();
                }
            }
        }
         
        private void ChangeSelection()
        {
            // Each bulk command maps to one cache-service call; Choise matches none and only falls
            // through to the reset below.
            if (SelectionCommand.SelectionCommandType == SelectionCommandType.UncheckAll)
            {
                _fileSystemCacheService.DeselectAll();
            }
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.SelectAll)
            {
                _fileSystemCacheService.SelectAll();
            }
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.InvertAll)
            {
                _fileSystemCacheService.InvertAll();
            }
            // The reset comes back through RaisePropertyChanged, which returns at the Choise
            // check, so it queues nothing. It also means picking the same command again later is a
            // real change.
            SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
        }

        private void FillSubSubFolders(FolderInfo folderInfo)
        {
            // Filling is delegated to the folder-info service; this class only adds the refresh
            // and collection subscriptions afterwards.
            _folderInfoService.RefreshFolderRecursiveWithRest(folderInfo, false, false);
        }
    }
}
