/*
 * Runs a case-insensitive name search over the current folder or, at the root, over each of the
 * root's subfolders. Starting clears the result list, then a pool thread sizes the area in bytes
 * and walks it depth-first, pushing matching folders and files onto a shared concurrent stack.
 * While the walk runs, the dispatcher publishes batches popped from that stack whenever progress
 * has moved more than 2.5 points or 15 seconds have passed, and after the walk it sends a last
 * batch and a done event. Stop, clear and folder changes cancel the current search's token, which
 * the loops poll. Commands are rebuilt on each state change so that bindings reread their
 * can-execute checks.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using System.Windows.Input;
using ShredderUIWpf.Common;
using System.Threading;
using System.Collections.Concurrent;
using log4net;
using System.Collections.Generic;
using ShredderUIWpf.Common.Helpers;

namespace ShredderUIWpf.SearchFilesModule.ViewModels
{
    public class SearchFilesViewModel : NotificationObject
    {
        #region Constructor(s)

        public SearchFilesViewModel(IEventAggregator eventAggregator, IFileSystemCacheService fileSystemCacheService, 
            IFolderInfoService folderInfoService, IWindowUISettings settings)
        {
            //Service injection...
            this._fileSystemCacheService = fileSystemCacheService;
            this._folderInfoService = folderInfoService;
            this._eventAggregator = eventAggregator;
            // Folder changes clear any search and move to the new folder, and view changes switch
            // searching on or off.
            this._eventAggregator.GetEvent<FolderExploreEvent>().Subscribe(OnFolderExploreEventExecuted);
            this._eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Subscribe(OnChangedCurrentMainWindowViewEventExecuted);

            // The root is loaded off the UI thread. Until it arrives CurrentFolderInfo is null,
            // and both the start and the clear handlers allow for that.
            RequestRoot();
        }
        private void RequestRoot()
        {
            System.Threading.ThreadPool.QueueUserWorkItem((u) => 
            {

                this.CurrentFolderInfo = _fileSystemCacheService.MyComputer;
            });

        }
        #endregion //Constructor(s)
        #region Private Fields

        private readonly ILog _log = LogManager.GetLogger(typeof(SearchFilesViewModel));
        private IFileSystemCacheService _fileSystemCacheService = null;
        private IFolderInfoService _folderInfoService = null;
        private IEventAggregator _eventAggregator = null;
        private bool _searching;
        private string _searchToken = string.Empty;
        private ICommand _closeClickCommand;
        private ICommand _searchClickCommand;
        private ICommand _enterClickCommand;
        /// <summary>
        /// Cancelled by stop, clear or a folder change. Each search takes a new source, and its
        /// worker loops poll that search's token between folders and between files, so a stop
        /// takes effect at the next check rather than at once, even when a new search has started.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();
        /// <summary>
        /// Percent points progress must gain since the last flush before another batch is sent to
        /// the UI.
        /// </summary>
        private const double updateStepProgressPercentLimit = 2.5;
        /// <summary>
        /// Seconds after the last flush when a batch is sent anyway.
        /// </summary>
        private const long updateStepTimeLimit = 15;
        /// <summary>
        /// Time of the last flush. It is set when a search begins and whenever a flush callback
        /// runs.
        /// </summary>
        private DateTime _time = DateTime.Now;

        #endregion //Private Fields

        #region Public Properties
        /// <summary>
        /// Last view the main window reported. It decides whether starting is enabled and whether a
        /// press may stop a running search.
        /// </summary>
        private MainWindowViews activeView;

        /// <summary>
        /// Matches waiting to be published, one stack per search. The worker pushes onto it, and
        /// dispatcher callbacks pop from it or copy and clear it.
        /// </summary>
        private ConcurrentStack<DiskPiece> _searchresult = null;

        /// <summary>
        /// Bytes expected for the whole search, the divisor of SearchProgress.
        /// </summary>
        private long _totalSize;
        /// <summary>
        /// Bytes of readable files the walk has seen so far.
        /// </summary>
        private long _currentSize;
        /// <summary>
        /// Counters for the end-of-search log only. The sizing walk fills the totals, which are
        /// reset so the search walk counts again from zero.
        /// </summary>
        private long _totalFiles;
        private long _totalFolders;
        private long _foundFolders;
        private long _foundFiles;

        public double SearchProgress
        {
            get
            {
                // Percent of expected bytes seen: 30 of 120 bytes gives 25. With nothing seen it
                // is 0 without dividing.
                return _currentSize==0?0 : ((double)_currentSize / (double)_totalSize) * 100.0;
            }
        }
        public double RestProgress
        {
            get
            {
                // Remainder of the bar: 25 gives 75, and anything over 100 gives 0 rather than a
                // negative.
                return SearchProgress>100.0? 0.0 : (100.0 - SearchProgress);
            }
        }

        private FolderInfo _currentFolderInfo = null;

        public FolderInfo CurrentFolderInfo
        {
            get
            {
                return _currentFolderInfo;
            }
            set
            {
                _currentFolderInfo = value;
                this.RaisePropertyChanged(() => CurrentFolderInfo);
            }
        }

        public string SearchToken
        {
            get { return _searchToken; }
            set
            {
                // Only a leading space causes a trim, and then both ends are trimmed. A token with
                // only trailing spaces is kept as typed, and the commands and the search trim it
                // again before use.
                if (value.StartsWith(" "))
                    value = value.Trim();
                _searchToken = value;
                RaisePropertyChanged(() => SearchToken);
                // Rebuilds the commands so their enablement follows the new token length.
                UpdateUserInterfaceItemStates();
            }
        }
        private bool _isEnabledSearch;

        public bool IsEnabledSearch
        {
            get { return _isEnabledSearch; }
            set { _isEnabledSearch = value; UpdateUserInterfaceItemStates(); }
        }
        private bool _isEnabledStop;
        public bool IsEnabledStop
        {
            get { return _isEnabledStop; }
            set { _isEnabledStop = value; UpdateUserInterfaceItemStates(); }
        }

        public bool Searching
        {
            get { return _searching; }
            set
            {
                _searching = value;
                RaisePropertyChanged(() => Searching);
                UpdateUserInterfaceItemStates();
            }
        }

        #endregion //Public Properties
        #region High Utility

        private void UpdateUserInterfaceItemStates()
        {
            this.RaisePropertyChanged(() => IsEnabledSearch);
            this.RaisePropertyChanged(() => IsEnabledStop);
            this.RaisePropertyChanged(() => Searching);
            // Dropping the cached commands makes the getters build new DelegateCommands. Raising
            // their change makes the bindings take the new ones and reread can-execute against the
            // current state.
            this._enterClickCommand = this._closeClickCommand = _searchClickCommand = null;
            this.RaisePropertyChanged(() => SearchClickCommand);
            this.RaisePropertyChanged(() => CloseClickCommand);
            this.RaisePropertyChanged(() => EnterClickCommand);
        }
        #endregion//High Utility

        #region Command's

        public ICommand EnterClickCommand
        {
            get
            {
                if (_enterClickCommand == null)
                    _enterClickCommand = new DelegateCommand(OnSearchClickCommandExecuted, () => { return IsEnabledSearch; });
                return _enterClickCommand;
            }
        }

        public ICommand SearchClickCommand
        {
            get
            {
                // Start is allowed when searching is enabled and the trimmed token has three or
                // more characters. Stop is allowed while searching in any view other than Folder
                // and Star.
                if (_searchClickCommand == null)
                    _searchClickCommand = new DelegateCommand(OnSearchClickCommandExecuted, () =>
                        (IsEnabledSearch && SearchToken.Trim().Length >= 3) ||
                        (Searching && (activeView != MainWindowViews.Folder && activeView != MainWindowViews.Star)));
                return _searchClickCommand;
            }
        }

        public ICommand CloseClickCommand
        {
            get
            {
                if (_closeClickCommand == null)
                    _closeClickCommand = new DelegateCommand(OnCloseClickCommandExecuted, () => { return (SearchToken.Trim().Length >= 1); });
                return _closeClickCommand;
            }
        }


        public void OnCloseClickCommandExecuted()
        {
            ClearSearch();
            // Sends the list back to the current folder, or null at the root or before the root
            // has loaded. This view model also receives that event, so it clears once more and,
            // for null, sets the folder to the root.
            _eventAggregator.GetEvent<FolderExploreEvent>().Publish(CurrentFolderInfo == null 
                || CurrentFolderInfo.FolderType == FolderTypeEnum.Root ? null : CurrentFolderInfo);
        }

        public void OnSearchClickCommandExecuted()
        {
            // A token shorter than three trimmed characters neither starts nor stops a search.
            if (SearchToken.Trim().Length < 3)
                return;
            // Each accepted press toggles: from idle it starts a search, while searching it stops
            // it.
            this.Searching = !Searching;
            if (Searching == false)
            {
                // Stopping only cancels the token. The worker sends no further matches and then
                // reports the search as not completed.
                _cancel.Cancel();

                // Both sizes are zeroed so the raised progress reads 0.
                _totalSize = 0;
                _currentSize = 0;

                RaisePropertyChanged(() => SearchProgress);
            }
            else
            {
                _log.Info("Searching start....");        
                // Clears the result list before new matches arrive.
                _eventAggregator.GetEvent<FolderClearEvent>().Publish(true);
                _cancel = new CancellationTokenSource();
                // The token goes into a local, so the worker and its dispatcher callbacks keep
                // checking this search's source after _cancel is replaced.
                CancellationToken cancel = _cancel.Token;
                _searchresult = new ConcurrentStack<DiskPiece>();
                ThreadPool.QueueUserWorkItem((object o) =>
                {

                    // The token is trimmed once here. CurrentFolderInfo is read when the work item
                    // runs, not when it is queued; before the root has loaded it is null, and the
                    // root is then waited for.
                    BeginSearch(CurrentFolderInfo ?? _fileSystemCacheService.MyComputer, SearchToken.Trim(), cancel);
                });
            }

        }
        #endregion //Command's

        #region Search

        private void BeginSearch(FolderInfo item, string text, CancellationToken cancel)
        {
            // A search stopped before its work item ran does nothing and sends no done event.
            if (cancel.IsCancellationRequested)
            {
                return;
            }
            _searchresult.Clear();
            _time = DateTime.Now;

            List<FolderInfo> targets = new List<FolderInfo>();
            targets.Add(item);
            // At the root, the root itself is not walked. Each of its subfolders becomes a
            // separate target.
            if (item.FolderType == FolderTypeEnum.Root)
            {
                targets.Clear();
                foreach (FolderInfo fi in item.SubFolders)
                {
                    targets.Add(fi);
                }
            }
            _currentSize = _totalSize = _totalFiles = _totalFolders = _foundFolders = _foundFiles = 0;

            DateTime time = DateTime.Now;

            _log.Debug(string.Format("Calculating size in '{0}', time: {1}, size: {2}, files: {3}, folder: {4}", (item == null || string.IsNullOrEmpty(item.Path) ? "Root" : item.Path), time, _totalSize, _totalFiles, _totalFolders));
            // Collects paths the sizing walk could not read; only its count is logged.
            Stack<string> ignoredlist = new Stack<string>();
            // At the root the used sizes of the subfolders' drives are summed, and a drive root
            // takes its own drive's used size. For a folder such as C:\, the path equals its own
            // root name, and the comparison is case-sensitive. Any other folder is sized by
            // walking its files.
            if (item.FolderType == FolderTypeEnum.Root)
            {
                foreach (FolderInfo fitem in item.SubFolders)
                {
                    _totalSize += FileSystemHelper.GetDriveUsedSize(fitem.Path);
                }
            }
            else if (string.Compare(item.Path, new System.IO.DirectoryInfo(item.Path).Root.FullName) == 0)
            {
                _totalSize = FileSystemHelper.GetDriveUsedSize(item.Path);
            }
            else
            {
                CalculateSize(item, ref _totalSize, ref _totalFolders, ref _totalFiles, ignoredlist, cancel);
            }
            _log.Debug(string.Format("Calculated size in '{0}', time: {1}, size: {2}, files: {3}, folder: {4}, ignored: {5}", (item == null || string.IsNullOrEmpty(item.Path) ? "Root" : item.Path), DateTime.Now - time, _totalSize, _totalFiles, _totalFolders, ignoredlist.Count));


            // The sizing counts are dropped so the log shows the search walk's own counts. The
            // byte total stays as the progress divisor.
            _totalFiles = _totalFolders = _foundFolders = _foundFiles = 0;

            foreach (var titem in targets)
            {
                // Targets run one after another on this thread. After a cancel, each remaining
                // target returns at its first check.
                SearchFolder(titem, text, cancel);
            }

            // Without an application there is no dispatcher, so nothing is published and the
            // searching state is not reset.
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // A cancelled search sends no hits on and leaves the stack and the bar alone:
                    // the list may show another folder or a newer search now.
                    if (cancel.IsCancellationRequested)
                        return;
                    _eventAggregator.GetEvent<FolderCollectEvent>().Publish(_searchresult.ToArray());
                    _searchresult.Clear();
                    // Shows the bar as full. With 0 expected bytes it stays at 0, because
                    // SearchProgress treats a zero size as 0.
                    _currentSize = _totalSize;
                    RaisePropertyChanged(() => SearchProgress);

                }), new object[0]);
            }

            _log.Info("Searching end: " + DateTime.Now.ToString());
            _log.Info(string.Format("Total: {0}", DateTime.Now - time));
            _log.Info(string.Format("Total: {0}, files: {1}, folders: {2}, Found: {3}, files: {4}, folders: {5}",
                _totalFiles+ _totalFolders, _totalFiles, _totalFolders, _foundFolders+ _foundFiles, _foundFolders,_foundFiles)); 

            if (System.Windows.Application.Current != null)
            {
                // Queued after the final batch at the same priority, so the done event follows the
                // last matches.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // This is true only when the walk finished without being stopped or cleared.
                    // A finished walk also leaves the searching state, so the next press starts a
                    // new search instead of stopping this one.
                    if (!cancel.IsCancellationRequested)
                        Searching = false;
                    // Carries true for a walk that finished and false for one that was stopped or
                    // cleared.
                    _eventAggregator.GetEvent<FolderSearchDoneEvent>().Publish(!cancel.IsCancellationRequested);

                }), new object[0]);
            }
        }

        /// <summary>
        /// Walks one target depth-first using an explicit stack of paths. Folders and files whose
        /// names contain the token become matches, and every readable file's length moves progress
        /// forward. If a folder's info cannot be built, that folder is skipped with its subtree. A
        /// failed listing loses the rest of that folder, and an unreadable file is skipped.
        /// </summary>
        private void SearchFolder(FolderInfo item, string text, CancellationToken cancel)
        {
            // Truncated percent at the last flush. It starts at 0 for each target, so a later
            // target that begins at 40 percent flushes on its first file.
            long progress = 0;

            Stack<string> dfs = new Stack<string>();
            dfs.Push(item.Path);
            while (dfs.Count > 0)
            {
                if (cancel.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    string path = dfs.Pop();
                    // Counted before the folder is opened, so unreadable folders still count.
                    _totalFolders++;
                    System.IO.DirectoryInfo di = null;
                    FolderInfo info = null;

                    try
                    {
                        di = new System.IO.DirectoryInfo(path);
                        info = new FolderInfo(true) { Path = path, Caption = di.Name, Date = di.LastWriteTime };

                        // A drive root has no parent, so it gets no parent entry.
                        if (di.Parent != null)
                            info.Parent = new FolderInfo(true) { Path = di.Parent.FullName, Caption = di.Parent.Name };
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Case-insensitive substring match: the token doc matches MyDocs.
                    if (di.Name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        _searchresult.Push(info);
                        _foundFolders++;
                    }

                    // The pattern *.* lists every file, with or without an extension.
                    foreach (var p in System.IO.Directory.GetFiles(path, "*.*"))
                    {
                        if (cancel.IsCancellationRequested)
                        {
                            return;
                        }
                        _totalFiles++;
                        System.IO.FileInfo fi = null;
                        try
                        {
                            fi = new System.IO.FileInfo(p);
                            // Added before the name test, so progress covers every readable file,
                            // not only matches.
                            _currentSize += fi.Length;
                        }
                        catch (Exception)
                        {
                            continue;
                        }

                        // progress holds the truncated percent at the last flush. After a flush at
                        // 7.9 it is 7, so the next flush comes above 9.5. The time check compares
                        // the elapsed seconds with 15.
                        if (SearchProgress - progress > updateStepProgressPercentLimit || (DateTime.Now - _time).TotalSeconds > updateStepTimeLimit)
                        {

                            if (System.Windows.Application.Current != null)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    // The flush time is reset on the UI thread when this callback
                                    // runs, not when it is queued.
                                    _time = DateTime.Now;
                                    RaisePropertyChanged(() => SearchProgress);
                                    DiskPiece[] items = null;
                                    // Counting and popping happen under one lock on the stack. The
                                    // worker's pushes do not take that lock, and the concurrent
                                    // stack accepts pushes while a pop is in progress.
                                    lock (_searchresult)
                                    {
                                        // Progress has already been raised above; there is just no
                                        // batch to publish, or the search was cancelled.
                                        if (_searchresult.Count <= 0 || cancel.IsCancellationRequested)
                                            return;
                                        // The batch is popped, not copied and then cleared, so a
                                        // match the worker pushes meanwhile waits for the next one.
                                        items = new DiskPiece[_searchresult.Count];
                                        // TryPopRange takes from the top and returns how many it
                                        // took, and the array is shrunk to that number. If 5 were
                                        // counted and 2 more were pushed before the pop, the 5
                                        // newest are taken and the 2 oldest wait for the next
                                        // batch.
                                        Array.Resize(ref items, _searchresult.TryPopRange(items));
                                    }
                                    _eventAggregator.GetEvent<FolderCollectEvent>().Publish(items);
                                }), new object[0]);
                            }
                            progress = (long)SearchProgress;
                        }

                        if (fi.Name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            // A file match carries its size, date and parent folder.
                            _searchresult.Push(new FileInfo(true) { Path = fi.FullName, Caption = fi.Name, Size = fi.Length, Date = fi.LastWriteTime, Parent = new FolderInfo(true) { Path = fi.Directory.FullName, Caption = fi.Directory.Name } });
                            _foundFiles++;
                        }
                    }

                    // Subfolders are pushed after the folder's files are done, so the last one
                    // listed is walked next.
                    foreach (var dir in System.IO.Directory.GetDirectories(path))
                    {
                        dfs.Push(dir);
                    }
                }
                catch (Exception)
                {
                }
            }
            dfs.Clear();
            dfs = null;
        }

        /// <summary>
        /// Sizes an ordinary folder by the same depth-first walk, without matching. It adds file
        /// lengths and counts through the ref parameters, which BeginSearch points at its own
        /// fields. Any failure, whether listing or reading a file, records the folder in
        /// ignoredlist and drops the rest of that folder. A cancel returns with partial totals.
        /// </summary>
        private void CalculateSize(FolderInfo item, ref long totalSize, ref long totalFolders, ref long totalFiles, Stack<string> ignoredlist, CancellationToken cancel)
        {
            string path_t =string.Empty;
            Stack<string> caldfs = new Stack<string>();

            caldfs.Push(item.Path );
            while (caldfs.Count > 0)
            {
                if (cancel.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    path_t = caldfs.Pop();
                    totalFolders++;

                    foreach (var p in System.IO.Directory.GetFiles(path_t, "*.*"))
                    {
                        totalFiles++;
                        if (cancel.IsCancellationRequested)
                        {
                            return;
                        }
                        System.IO.FileInfo fi = new System.IO.FileInfo(p);
                        totalSize += fi.Length;
                    }

                    foreach (var dir in System.IO.Directory.GetDirectories(path_t))
                    {
                        caldfs.Push(dir);
                    }
                }
                catch (Exception)
                {
                    ignoredlist.Push(path_t);
                }
            }
            caldfs.Clear();
            caldfs = null;
        }
        #endregion EventHandler


        public void OnFolderExploreEventExecuted(FolderInfo folderInfo)
        {

            ClearSearch();
            // A null folder means the root.
            this.CurrentFolderInfo = folderInfo == null ? _fileSystemCacheService.MyComputer : folderInfo;
        }

        public void OnChangedCurrentMainWindowViewEventExecuted(MainWindowViews view)
        {

            activeView = view;
            // Searching is enabled only in the Folder and Star (favourites) views.
            this.IsEnabledSearch = (activeView == MainWindowViews.Folder ||
                activeView==  MainWindowViews.Star);

            UpdateUserInterfaceItemStates();
        }

        private void ClearSearch()
        {
            // Cancels the current search's source. The clear command and folder changes both come
            // through here.
            _cancel.Cancel();

            _totalSize = 0;
            _currentSize = 0;

            Searching = false;
            // An empty token also rebuilds the commands, so clear turns itself off at once.
            SearchToken = string.Empty;
            RaisePropertyChanged(() => SearchProgress);
        }
    }
}
