/*
 * Drives the explorer list, a ListCollectionView of DiskPiece items that holds the open folder's
 * subfolders and files in Explorer state or found items in Search state. Aggregated events steer
 * it: FolderExploreEvent opens a folder, FolderClearEvent empties the list for a search,
 * FolderCollectEvent appends results and FolderSearchDoneEvent reports the outcome. While a folder
 * is open, handlers on its collections, its properties and its parent either rebuild the list on
 * the UI thread or republish FolderExploreEvent to reopen it. Shredding and new-session events
 * keep two flags that decide whether MoveToShredCommand forwards a selection at once or first asks
 * for a new session.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.DirectoryExplorerModule.Views;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.Common.Helpers;
using log4net;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ShredderUIWpf.DirectoryExplorerModule.ViewModels
{
    public class DirectoryExplorerViewModel : NotificationObject
    {
        ILog _log = LogManager.GetLogger(typeof(DirectoryExplorerViewModel));
        bool _isBusy;
        IFolderInfoService _folderInfoService;
        IFileSystemCacheService _fileSystemCacheService;
        IAutomaticRefresherService _automaticRefresherFolderModuleService;
        IEventAggregator _eventAggregator;
        DelegateCommand<IEnumerable<DiskPiece>> _moveToShredCommand;
        DelegateCommand<IEnumerable<DiskPiece>> _refreshCommand;
        DelegateCommand<DiskPiece> _openCommand;
        /// <summary>
        /// Holds folders and files together in Explorer state and found items in Search state.
        /// </summary>
        ListCollectionView _subFolders;
        /// <summary>
        /// The folder shown in Explorer state, or null for the root or for none; the next explore
        /// removes its refresher subscription and its parent's handlers.
        /// </summary>
        FolderInfo _lastOpened;
        // The collection objects that SubFolders_CollectionChanged and SubFiles_CollectionChanged
        // are attached to; the folder may replace them.
        ObservableList<FolderInfo> _subscribedSubFolders;
        ObservableList<ShredderUIWpf.Common.Model.FileInfo> _subscribedSubFiles;
        bool _isShreddingInProgress; //not in progress, shredding or something like that.
        /// <summary>
        /// Set when a shredding run ends and cleared by StartNewSessionEvent; together with
        /// _isShreddingInProgress it selects the branch in OnMoveToShredCommandExecuted.
        /// </summary>
        bool _isNewSessionReady;
        /// <summary>
        /// Explorer while a folder is shown and Search after a clear; RefreshSubFolders does
        /// nothing in Search, so live folder changes can't overwrite search results.
        /// </summary>
        ExplorerViewState _explorerViewState;
        bool _noSearchResultToDisplay;
        /// <summary>
        /// Never negative: 74 in Explorer state and 0 in Search state, where StyleConverter picks
        /// the hidden style.
        /// </summary>
        long _widthOfDynamicColumn;

        /// <summary>
        /// Set by a Began shredding event and cleared only by StartNewSessionEvent, so it
        /// stays true after the run finishes.
        /// </summary>
        public bool IsShreddingInProgress { get { return _isShreddingInProgress; } }

        public DirectoryExplorerViewModel(IEventAggregator eventAggregator,IFolderInfoService folderInfoService, IFileSystemCacheService fileSystemCacheService, IAutomaticRefresherService automaticRefresherFolderModuleService)
        {
            _explorerViewState = ExplorerViewState.Explorer;
            WidthOfDynamicColumn = 74;

            _eventAggregator = eventAggregator;
            _folderInfoService = folderInfoService;
            _fileSystemCacheService = fileSystemCacheService;
            _automaticRefresherFolderModuleService = automaticRefresherFolderModuleService;

            // Prism's one-argument Subscribe runs each handler on the publishing thread, so these
            // handlers run wherever the event is published.
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<FolderClearEvent>().Subscribe(OnFolderClearEventExecuted);
            _eventAggregator.GetEvent<FolderExploreEvent>().Subscribe(OnFolderExploreEventExecuted);
            _eventAggregator.GetEvent<FolderCollectEvent>().Subscribe(OnFolderCollectEventExecuted);
            _eventAggregator.GetEvent<FolderSearchDoneEvent>().Subscribe(OnFolderSearchDoneEventExecuted);
        }


        /// <summary>
        /// Neither flag is cleared here. After Began then Ended both are true, and that
        /// makes MoveToShred ask for a new session.
        /// </summary>
        void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            if (arg.State == ShreddingState.Ended)
                _isNewSessionReady = true;
            if (arg.State == ShreddingState.Began)
                _isShreddingInProgress = true;
        }

        /// <summary>
        /// The argument is not read. Resetting both flags lets the next
        /// OnMoveToShredCommandExecuted forward its selection without asking, and that method
        /// publishes this event itself after the user confirms.
        /// </summary>
        void OnStartNewSessionEventExecuted(bool res)
        {
            _isShreddingInProgress = false;
            _isNewSessionReady = false;
        }

        public DirectoryExplorerView View { get; set; }
        public FolderInfo SelectedFolder { get; set; }

        /// <summary>
        /// Most paths replace the whole view rather than edit it, and each set raises
        /// PropertyChanged so bindings switch to the new view.
        /// </summary>
        public ListCollectionView SubFolders
        {
            get { return _subFolders; }
            set
            {
                _subFolders = value;
                RaisePropertyChanged(() => SubFolders);
            }
        }

        /// <summary>
        /// True only when a search finished by itself with nothing found; clear and explore set it
        /// back to false.
        /// </summary>
        public bool NoSearchResultToDisplay
        {
            get { return _noSearchResultToDisplay; }
            set
            {
                _noSearchResultToDisplay = value;
                RaisePropertyChanged(() => NoSearchResultToDisplay);
            }
        }

        public long WidthOfDynamicColumn
        {
            get { return _widthOfDynamicColumn; }
            set
            {
                // Negative widths are stored as 0, so -10 becomes 0, which StyleConverter reads as
                // hidden.
                _widthOfDynamicColumn = value <= 0 ? 0 : value;
                RaisePropertyChanged(() => WidthOfDynamicColumn);
                // Also reports View as changed, so a binding on View, such as one through
                // StyleConverter, is evaluated again with the new width.
                RaisePropertyChanged(()=>View);
            }
        }

        /// <summary>
        /// Adds search results to the current view one by one. Each AddNewItem first commits any
        /// add still pending, and the final CommitNew commits the last one, so every piece stays.
        /// With null or no pieces only CommitNew runs. Adding needs a view over a list that can
        /// grow, such as the List&lt;DiskPiece&gt; that OnFolderClearEventExecuted sets.
        /// </summary>
        public void OnFolderCollectEventExecuted(IEnumerable<DiskPiece> dp)
        {
            if(dp != null &&dp.Count() > 0)
            {
               foreach(var piece in dp)
                {
                    _log.Info(string.Format("Added item: {0}",piece.Path));
                    SubFolders.AddNewItem(piece);
                }
            }
            SubFolders.CommitNew();     
        }

        /// <summary>
        /// Switches to Search state, and the flag argument is not read. Rebuilds queued by the open
        /// folder's handlers then return without touching the results, and the new
        /// List&lt;DiskPiece&gt; lets OnFolderCollectEventExecuted add to the view.
        /// </summary>
        public void OnFolderClearEventExecuted(bool flag)
        {
            _log.Info(string.Format("clear search result"));
            
            _explorerViewState = ExplorerViewState.Search;
            WidthOfDynamicColumn = 0;
            NoSearchResultToDisplay = false;
            SubFolders = new ListCollectionView(new List<DiskPiece>());
        }

        /// <summary>
        /// stoppedItself tells a search that ran to its end from one the user stopped, and exactly
        /// one of the two message boxes is shown. For example, a search that ended by itself with 0
        /// items sets the empty-result flag, while a stopped search with 0 items does not.
        /// </summary>
        public void OnFolderSearchDoneEventExecuted(bool stoppedItself)
        {
            _log.Info(string.Format("search done with {0}/{1} - {2}",SubFolders.Count, SubFolders.Count!=0, stoppedItself));
            NoSearchResultToDisplay = stoppedItself && SubFolders.Count == 0;

            if (stoppedItself)
            {
                Common.Model.MessageBox.Show(MessageBoxType.Information, MessageButtons.OK, "Complete Search", string.Format("Search done with {0} file or folder found.", SubFolders.Count));
            }

            if (!stoppedItself)
            {
                Common.Model.MessageBox.Show(MessageBoxType.Information, MessageButtons.OK, "Stop Searching", string.Format("You stopped searching. You found {0} file or folder before you stopped.", SubFolders.Count));
            }
        }


        /// <summary>
        /// Opens a folder in Explorer state. The root, which has no path, is handled like null:
        /// it shows an empty list and leaves _lastOpened null.
        /// </summary>
        public void OnFolderExploreEventExecuted(FolderInfo folderInfo)
        {
            // The state goes back to Explorer first, so rebuilds queued from now on take effect
            // again.
            _explorerViewState = ExplorerViewState.Explorer;
            IsBusy = true;
            // 74 brings back the dynamic column after a search set it to 0.
            WidthOfDynamicColumn = 74;
            NoSearchResultToDisplay = false;

            if (folderInfo != null && folderInfo.FolderType == FolderTypeEnum.Root)
                folderInfo = null;
            // Moves the collection and property handlers from _lastOpened to this folder (none
            // for null). It needs _lastOpened to still hold the previous folder.
            RefreshSubscribing(folderInfo);


            // Detaches the previous folder's refresher subscription and parent handlers, which
            // must happen before _lastOpened is overwritten below. When the same folder is
            // reopened, they are removed here and added again further down.
            if(_lastOpened != null)
            {
                _automaticRefresherFolderModuleService.UnSubscribeFolderInfo(_lastOpened);
                if (_lastOpened.Parent != null)
                {
                    _lastOpened.Parent.SubFolders.ObservableCollection.CollectionChanged -= Parent_CollectionChanged;
                    _lastOpened.Parent.PropertyChanged -= Parent_PropertyChanged;
                }
            }

            if (null == folderInfo)
            {
                SubFolders = new ListCollectionView(new ObservableCollection<DiskPiece>());                
            }
            else
            {
                // Registers the folder with the automatic refresher, then has the folder service
                // refresh it before its contents are copied.
                _automaticRefresherFolderModuleService.SubscribeFolderInfo(folderInfo);
                _folderInfoService.RefreshFolderRecursiveWithRest(folderInfo,false, false);
                // Union also drops any item equal to one already taken. The list is a copy, so
                // later folder changes reach the view only through the handlers that rebuild it.
                var items = folderInfo.SubFolders.Union<DiskPiece>(folderInfo.SubFiles).ToList();  //without disturb the reference of observable collection

                // The parent handlers reopen this folder when the parent's subfolders lose items
                // or are replaced.
                if (folderInfo.Parent != null)
                {
                    folderInfo.Parent.SubFolders.ObservableCollection.CollectionChanged += Parent_CollectionChanged;
                    folderInfo.Parent.PropertyChanged += Parent_PropertyChanged;
                }

                // Subfolder sizes start hidden; RefreshCommand shows a size when it recalculates
                // that folder.
                HideSubFoldersSize(folderInfo);

                SubFolders = new ListCollectionView(items);
            }

            // Stored only now, because the steps above needed the previous folder here.
            _lastOpened = folderInfo;
            IsBusy = false;
        }

        /// <summary>
        /// Iterates under the collection's SyncRoot, so code that locks the same root can't change
        /// the list during the loop.
        /// </summary>
        void HideSubFoldersSize(FolderInfo folderInfo)
        {
            lock (folderInfo.SubFolders.SyncRoot)
            {
                foreach (var sub in folderInfo.SubFolders)
                {
                    sub.IsSizeVisible = false;
                }
            }
        }

        void Subscribe(FolderInfo fi)
        {
            if (fi == null)
                return;

            if (fi.SubFolders != null)
                fi.SubFolders.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(SubFolders_CollectionChanged);

            if (fi.SubFiles != null)
                fi.SubFiles.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(SubFiles_CollectionChanged);
        }

        void Unsubscribe(FolderInfo fi)
        {
            if (fi == null)
                return;

            if (fi.SubFolders != null)
                fi.SubFolders.ObservableCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(SubFolders_CollectionChanged);

            if (fi.SubFiles != null)
                fi.SubFiles.ObservableCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(SubFiles_CollectionChanged);
        }


        /// <summary>
        /// Detaches from the collections attached last, even where their folder has replaced them
        /// since, and from _lastOpened, and attaches to the given folder and its collections. With
        /// the same folder on both sides, handlers are removed and then added, so they stay
        /// attached once.
        /// </summary>
        void RefreshSubscribing(FolderInfo folderInfo)
        {
            // A new delegate for the same method and target equals the one added earlier, so this
            // removes the earlier handler.
            if (_subscribedSubFolders != null)
                _subscribedSubFolders.ObservableCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(SubFolders_CollectionChanged);

            if (_subscribedSubFiles != null)
                _subscribedSubFiles.ObservableCollection.CollectionChanged -= new NotifyCollectionChangedEventHandler(SubFiles_CollectionChanged);

            if (_lastOpened != null)
                _lastOpened.PropertyChanged -= folderInfo_PropertyChanged;

            // Kept so the next call detaches from these exact objects, even after the folder
            // replaces them.
            _subscribedSubFolders = folderInfo != null ? folderInfo.SubFolders : null;
            _subscribedSubFiles = folderInfo != null ? folderInfo.SubFiles : null;

            if (folderInfo != null)
            {
                if (folderInfo.SubFolders != null)
                    folderInfo.SubFolders.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(SubFolders_CollectionChanged);

                if (folderInfo.SubFiles != null)
                    folderInfo.SubFiles.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(SubFiles_CollectionChanged);

                // A folder that gets its collections while it opens comes back here before it is
                // _lastOpened, so its handler is removed first to stay attached once.
                folderInfo.PropertyChanged -= folderInfo_PropertyChanged;
                folderInfo.PropertyChanged += folderInfo_PropertyChanged;
            }
        }

        //can be raised with reset, sub was moved so need reopen
        void Parent_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only changes that remove, replace or move items carry OldItems, so additions to the
            // parent are ignored. Republishing _lastOpened runs OnFolderExploreEventExecuted again
            // for the same folder.
            if (e.OldItems != null)
            {
                //reopen
                _eventAggregator.GetEvent<FolderExploreEvent>().Publish(_lastOpened);
            }
        }

        //can be raised if we was in subfolder, but sub or parent of last opened was changed
        void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new SubFolders collection on the parent reopens _lastOpened through the UI thread,
            // which also moves the parent handlers onto the new collection.
            if (e.PropertyName == "SubFolders")
            {
                OnUIThread(() => _eventAggregator.GetEvent<FolderExploreEvent>().Publish(_lastOpened));
            }
        }

        //when last opened lost it, or with another word, we was in sub when it's changed
        void folderInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The rebuild is only queued while the resubscription happens now, so the handlers
            // move to the folder's new collections before the rebuild reads them.
            if (e.PropertyName == "SubFolders" || e.PropertyName == "SubFiles")
            {
                OnUIThread(RefreshSubFolders);
                RefreshSubscribing(sender as FolderInfo);
            }
        }

        void RefreshSubFolders()
        {
            // In Search state the view holds search results and is left as it is.
            if (_explorerViewState != ExplorerViewState.Explorer)
                return;

            // Copies each collection under its own SyncRoot, then builds a new view from both
            // copies. For example, 3 subfolders and 2 files give 5 items; with no open folder the
            // view is empty.
            if (_lastOpened != null && _lastOpened.SubFiles != null)
            {
                var subFolders = new List<DiskPiece>();
                lock (_lastOpened.SubFolders.SyncRoot)
                    subFolders = new List<DiskPiece>(_lastOpened.SubFolders);

                List<DiskPiece> subFiles;
                lock (_lastOpened.SubFiles.SyncRoot)
                    subFiles = new List<DiskPiece>(_lastOpened.SubFiles);

                SubFolders = new ListCollectionView(subFolders.Union(subFiles).ToList());
            }
            else
                SubFolders = new ListCollectionView(new List<DiskPiece>());
        }

        void SubFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each change schedules its own full rebuild on the UI thread, which must own the
            // collection view the list binds. A rebuild reads the contents current when it runs.
            OnUIThread(RefreshSubFolders);
        }

        void SubFolders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnUIThread(RefreshSubFolders);
        }

        /// <summary>
        /// Queues the action on the UI thread; property changes in the folder tree may arrive on
        /// other threads.
        /// </summary>
        static void OnUIThread(Action action)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Each command is created on first get and then reused, so every binding sees the same
        /// instance. With no CanExecute delegate, it is always enabled.
        /// </summary>
        public DelegateCommand<IEnumerable<DiskPiece>> MoveToShredCommand
        {
            get
            {
                if (_moveToShredCommand == null)
                {
                    _moveToShredCommand = new DelegateCommand<IEnumerable<DiskPiece>>(OnMoveToShredCommandExecuted);
                }
                return _moveToShredCommand;
            }
        }

        public DelegateCommand<IEnumerable<DiskPiece>> RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new DelegateCommand<IEnumerable<DiskPiece>>(OnRefreshCommandExecuted);
                }
                return _refreshCommand;
            }
        }
        public DelegateCommand<DiskPiece> OpenCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    _openCommand = new DelegateCommand<DiskPiece>(OnOpenCommandExecuted);
                }
                return _openCommand;
            }
        }

        /// <summary>
        /// Set true at the start of OnFolderExploreEventExecuted and false at its end;
        /// BoolToCursorConverter can map it to the wait cursor.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Folders open inside the explorer by publishing FolderExploreEvent, and files are handed
        /// to the shell on a separate thread. Other kinds of piece are ignored.
        /// </summary>
        void OnOpenCommandExecuted(DiskPiece piece)
        {
            if (piece is FolderInfo)
            {
                var fi = piece as FolderInfo;

                // A fake folder is first resolved through FakeFolderHelper, with _lastOpened as
                // context, into a folder from the tree; if none comes back, the command throws.
                if (fi.IsFake)
                {
                    fi = FakeFolderHelper.UpdateItemsDetail(_folderInfoService, _fileSystemCacheService, _automaticRefresherFolderModuleService, _lastOpened, new []{piece}).FirstOrDefault() as FolderInfo;
                    if (null == fi)
                    {
                        _log.Info("Open command failed because impossible get the folder from tree");
                        throw new NullReferenceException("Impossible find folder");
                    }
                }

                _eventAggregator.GetEvent<FolderExploreEvent>().Publish(fi);
            }
            else if (piece is ShredderUIWpf.Common.Model.FileInfo)
            {
                // A file without a path is ignored.
                if (piece.Path != null)
                {
                    // A dedicated thread keeps a slow launch from blocking the caller. Every
                    // exception is caught there, because one escaping the thread would end the
                    // process.
                    Thread t = new Thread(() =>
                        {
                            try
                            {
                                _log.InfoFormat("OnOpenCommandExecuted, open: {0}", piece.Path);
                                Process.Start(piece.Path);
                            }
                            catch (Exception ex)
                            {
                                // The inner try catches failures of the logging or of the fallback
                                // itself.
                                try
                                {
                                    _log.ErrorFormat(@"OnOpenCommandExecuted, impossible open: ""{0}"", exception: {1}, {2}", piece.Path, ex.GetType(), ex.Message);
                                    if (ex is Win32Exception) //probably no associated application
                                    {
                                        _log.InfoFormat(@"OnOpenCommandExecuted, trying open with dialog: ""{0}""", piece.Path);
                                        // Falls back to the Windows Open With dialog: rundll32
                                        // runs shell32's OpenAs_RunDLL entry with the quoted file
                                        // path.
                                        Process.Start(new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, "rundll32.exe")) { Arguments = string.Format(@"{0}, OpenAs_RunDLL ""{1}""", Path.Combine(Environment.SystemDirectory, "shell32.dll"), piece.Path) });
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    _log.ErrorFormat(@"OnOpenCommandExecuted, impossible open with: ""{0}"", exception: {1}, {2}", piece.Path, ex1.GetType(), ex1.Message);
                                }
                            }
                        });
                    t.Start();
                }
            }
        }

        /// <summary>
        /// The work runs as a Task, so the command returns before any folder is refreshed; the
        /// folders are then processed one after another.
        /// </summary>
        void OnRefreshCommandExecuted(IEnumerable<DiskPiece> pieces)
        {
            Task.Factory.StartNew(() =>
                {
                    // Only real folders are refreshed; files and fake folders are skipped. Each
                    // folder has its own try, so a failure skips only that folder.
                    foreach (var fi in pieces.OfType<FolderInfo>())
                    {
                        if (!fi.IsFake)
                        {
                            try
                            {
                                fi.IsSizeVisible = true;
                                _folderInfoService.RefreshFolderRecursiveWithRest(fi, true, false);
                            }
                            catch (Exception ex_refresh_cmd)
                            {
                                // A size that was not recalculated is not shown.
                                fi.IsSizeVisible = false;
                                _log.ErrorFormat("Just masked, real problem not resolved: {0}", ex_refresh_cmd.Message);
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// There are three cases. If there has been no run since the last new session, the
        /// selection is forwarded. If a run has ended, the user is asked to start a new session
        /// first. If a run has begun but not ended, nothing happens.
        /// </summary>
        void OnMoveToShredCommandExecuted(IEnumerable<DiskPiece> pieces)
        {
            if (!_isShreddingInProgress)
            {
                // Publishing from a thread-pool thread keeps subscribers that run on the publisher
                // thread off the caller's thread.
                ThreadPool.QueueUserWorkItem((object u) =>
                {
                    _eventAggregator.GetEvent<DiskPiecesSelectionAddedEvent>().Publish(pieces);
                });
                
            }
            else if (_isNewSessionReady)
            {
                var res = Common.Model.MessageBox.ShowModal(MessageBoxType.Information, MessageButtons.OKCancel, "New Session Required", "Last shredding report will be cleared and new session started.");

                if (res ==MessageBoxResult.OK)
                {
                    // The view model's own subscription runs on this thread, so both flags are
                    // reset before the selection is queued. Cancel leaves everything as it was.
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    ThreadPool.QueueUserWorkItem((object u) =>
                    {
                        _eventAggregator.GetEvent<DiskPiecesSelectionAddedEvent>().Publish(pieces);
                    });
                }
            }
        }

        enum ExplorerViewState
        {
            Explorer,
            Search            
        }
    }
}
