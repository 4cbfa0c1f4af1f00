/*
 * Serves as the view model for the free disk space screen. It loads the disk list from the folder
 * info service and reacts to aggregator events for shredding state, new sessions, device changes,
 * external commands and queued files. Every selection change goes through
 * SetSelectionStateOfFreeDiskSpace, which updates each matching disk and publishes an added or
 * deleted event for it. Two flags, _isShreddingInProgress and _isNewSessionReady, decide whether a
 * selection request runs at once, needs the user to agree to a new session, or is dropped. File
 * system monitor events trigger a throttled rescan that reloads the list on the dispatcher, and
 * view controls are touched only while the view field is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using ShredderUIWpf.FreeDiskSpaceModule.Repositories;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using log4net;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.FreeDiskSpaceModule.Views;
using ShredderUIWpf.FreeDiskSpaceModule.Properties;
using SettingsConfiguration.Interop;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.FreeDiskSpaceModule.ViewModels
{
    /// <summary>
    /// NotificationObject supplies the RaisePropertyChanged overloads used by every property here;
    /// the string overload is overridden below to run selection commands.
    /// </summary>
    public class FreeDiskSpaceExplorerViewModel : NotificationObject
    {
        #region Fields

        private readonly IFolderInfoService _folderInfoService;
        public readonly IEventAggregator _eventAggregator;
        private readonly ISettingsService _settingService;
        private readonly ISelectionCommandRepository _selectionCommandRepository;
        private readonly IFileSystemMonitorService _fileSystemMonitorService;

        // for logging
        private ILog _log = LogManager.GetLogger(typeof(FreeDiskSpaceExplorerViewModel));

        /// <summary>
        /// Cleared whenever a new session starts.
        /// </summary>
        public ObservableList<FileInfoToRecover> fileInfos = new ObservableList<FileInfoToRecover>();

        /// <summary>
        /// Set when a ShreddingEvent reports Began and cleared only by
        /// OnStartNewSessionEventExecuted, so it stays true after the wipe ends until a new session
        /// is started.
        /// </summary>
        private bool _isShreddingInProgress;

        /// <summary>
        /// Null until assigned from outside; the handlers that touch controls copy it to a local
        /// and skip all UI work while it is null.
        /// </summary>
        public FreeDiskSpaceExplorerView view = null;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Gets/sets the property found in order to refresh queued files in free disk space
        /// </summary>
        public Dictionary<String, IEnumerable<FileInfoToRecover>> QueueFreeDiskSpaceFilesInfos
        {
            get
            {
                return _queueFreeDiskSpaceFilesInfos;
            }
            set
            {
                _queueFreeDiskSpaceFilesInfos = value;
                // Raised only when the whole dictionary is replaced; Clear on the current
                // dictionary sends no notification.
                this.RaisePropertyChanged(() => this.QueueFreeDiskSpaceFilesInfos);
            }
        }

        /// <summary>
        /// Keys come from the dictionary passed to OnDiskFilesAddedEventCompleted, whose first key
        /// is matched as a prefix of a disk path.
        /// </summary>
        private Dictionary<String, IEnumerable<FileInfoToRecover>> _queueFreeDiskSpaceFilesInfos;

        #endregion

        #region Constructors

        public FreeDiskSpaceExplorerViewModel(IEventAggregator eventAggregator, ISettingsService settingsService,
            ISelectionCommandRepository selectionCommandRepository, IFolderInfoService folderInfoService,
            IFileSystemMonitorService fileSystemMonitorService)
        {
            // Created before any handler is subscribed, so OnStartNewSessionEventExecuted can
            // always call Clear on it.
            QueueFreeDiskSpaceFilesInfos = new Dictionary<String, IEnumerable<FileInfoToRecover>>();

            this._folderInfoService = folderInfoService;

            _eventAggregator = eventAggregator;
            _settingService = settingsService;
            _selectionCommandRepository = selectionCommandRepository;

            _fileSystemMonitorService = fileSystemMonitorService;
            // The repository must return at least one entry, or First throws; assigning
            // SelectionCommand also goes through the RaisePropertyChanged override, which needs
            // Application.Current when the first entry is not Choise.
            SelectionCommands = _selectionCommandRepository.GetSelectionCommands();
            SelectionCommand = SelectionCommands.First();

            // Loads the disk list before the subscriptions so FreeDiskSpaceInfos is not null when
            // any handler runs; this also publishes DiskFreeSpaceCollectionInitializedEvent during
            // construction.
            UpdateDisksListDetails();

            _eventAggregator.GetEvent<DiskFilesAddedEvent>().Subscribe(OnDiskFilesAddedEventCompleted);
            _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Subscribe(OnMarkFreeDiskSpaceOnDiskTreePanelEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<PluggableDeviceListUpdatedEvent>().Subscribe(OnPluggableDeviceListUpdatedEventExecuted);
            // These use Prism's default subscription, so each handler runs on the publisher's
            // thread before Publish returns.
            _eventAggregator.GetEvent<InteropCommandEvent>().Subscribe(OnInteropCommandEventExecuted);

            // The file system handler ignores events until this is true.
            IsEnabled = true;

            // Starts the one minute throttle window, so file system events in the first minute
            // after construction are ignored.
            _latestUpdate = DateTime.Now;
            // Created, changed and deleted events all share one handler, so they share the same
            // throttle.
            _fileSystemMonitorService.CreatedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
            _fileSystemMonitorService.ChangedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
            _fileSystemMonitorService.DeletedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
        }

        #endregion //Constructors

        /// <summary>
        /// Gets freeSpaceToShredding info for freeSpaceToShredding
        /// </summary>
        public IEnumerable<DiskInfo> FreeDiskSpaceInfos
        {
            get { return _freeDiskSpaceInfos; }
            set
            {
                _freeDiskSpaceInfos = value;
                this.RaisePropertyChanged(() => this.FreeDiskSpaceInfos);
            }
        }

        /// <summary>
        /// Gets/Sets the IsEnabled property of chosen cleaner
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                this.RaisePropertyChanged(() => this.IsEnabled);
                // Recheck current executive conditions of Quick Shred button if it may enable to shred or not
                this.RaisePropertyChanged(() => this.SelectDiskToShreddingFreeSpace);
            }
        }

        /// <summary>
        /// Gets the SelectDiskToShreddingFreeSpace command.
        /// </summary>
        public ICommand SelectDiskToShreddingFreeSpace
        {
            // A new command is built on every read, so raising a change for this property makes
            // bindings pick up a fresh instance.
            get { return new DelegateCommand<DiskInfo>(OnSelectDiskToShreddingFreeSpaceExecuted); }
        }

        /// <summary>
        /// Gets SelectionCommands collection for freeSpaceToShredding
        /// </summary>
        public IEnumerable<SelectionCommand> SelectionCommands
        {
            get
            {
                return _selectionCommands;
            }
            set
            {
                _selectionCommands = value;
                this.RaisePropertyChanged(() => this.SelectionCommands);
            }
        }

        /// <summary>
        /// Gets SelectionCommand for freeSpaceToShredding
        /// </summary>
        public SelectionCommand SelectionCommand
        {
            get { return _selectionCommand; }
            set
            {
                _selectionCommand = value;
                this.RaisePropertyChanged(() => this.SelectionCommand);
            }
        }

        #region PrivateFields

        /// <summary>
        /// A private property used for populating list of disks
        /// </summary>
        private IEnumerable<DiskInfo> _freeDiskSpaceInfos;

        /// <summary>
        /// A private flag in cleaner
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// A private collection property for populating list of selection commands 
        /// </summary>
        private IEnumerable<SelectionCommand> _selectionCommands;

        /// <summary>
        /// A private property for checking selection command
        /// </summary>
        private SelectionCommand _selectionCommand;

        #endregion //Private Fields

        #region Methods

        /// <summary>
        /// Invoked when ShreddingEvent event triggered
        /// </summary>
        /// <param name="arg"></param>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            // Began disables the screen; the flag alone then blocks toggles, queued files and
            // external requests.
            if (arg.State == ShreddingState.Began)
            {
                _isShreddingInProgress = true;
                IsEnabled = false;

                // A wipe started from another source deselects every disk, because an empty path
                // matches all of them, and publishes a deleted event for each.
                if (arg.Source != ShreddingSource.FreeDiskSpace)
                    SetSelectionStateOfFreeDiskSpace("", false);
            }
            else if (arg.State == ShreddingState.Ended)
            {
                // The wipe has ended: only marks that a new session may now be offered; the
                // in-progress flag stays set until StartNewSessionEvent arrives.
                _isNewSessionReady = true;
            }
        }

        /// <summary>
        /// True from the Ended state until a new session starts; while a wipe is marked in
        /// progress, it decides whether the user is offered a new session or refused.
        /// </summary>
        private bool _isNewSessionReady;

        /// <summary>
        /// Invoked when StartNewSessionEvent is triggered
        /// </summary>
        /// <param name="flag"></param>
        public void OnStartNewSessionEventExecuted(bool flag)
        {
            IsEnabled = true;
            _isNewSessionReady = false;
            _isShreddingInProgress = false;

            // Resets all state from the previous wipe so selection requests run directly again.
            fileInfos.Clear();

            QueueFreeDiskSpaceFilesInfos.Clear();

            var dv = view;
            if (dv != null)
            {
                // Hides the file list and widens the disk tree over three columns, the reverse of
                // the layout set in OnDiskFilesAddedEventCompleted.
                dv.lvFileInfos.Visibility = Visibility.Hidden;
                dv.DriveInfosTreeView.SetValue(Grid.ColumnSpanProperty, 3);

                _eventAggregator.GetEvent<FreeDiskSpaceAdjustUI>().Publish(false);
            }
        }

        /// <summary>
        /// Handles only FreeDiskSpaceToShredderDisk; all other command types are ignored.
        /// </summary>
        private void OnInteropCommandEventExecuted(ShredderCommand command)
        {
            if (command.Command == CommandType.FreeDiskSpaceToShredderDisk)
            {
                _log.Info("Adding to shredding view");

                _log.Info(string.Format("Processing command {0}", command.Command));

                // While a wipe has started, the request is only accepted after the user agrees to
                // a new session, and only once the last session reported Ended;
                // otherwise a warning is shown and the request is dropped.
                if (_isShreddingInProgress)
                {
                    if (_isNewSessionReady)
                    {
                        var result = MessageBox.ShowModal(MessageBoxType.Question, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                        if (result == MessageBoxResult.Yes)
                        {
                            // Because of the publisher-thread subscription,
                            // OnStartNewSessionEventExecuted in this class has already cleared
                            // both flags when execution continues below.
                            _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                        }
                        else
                            return;
                    }
                    else
                    {
                        MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.Ok, Resources.Start_Shredding, Resources.Shredding_Need_NewSession_Opened);
                        return;
                    }
                }

                if (command.Items == null || command.Items.Length == 0)
                {
                    _log.Info("Command doesn't contain any disk(s)");
                    return;
                }

                _log.Info("Adding to shredding view");

                DiskInfo disk = null;
                // "all", in any letter case, leaves disk null; null becomes an empty path later,
                // which selects every disk.
                if (String.Compare(command.Items[0], "all", true) != 0)
                {
                    // Prefix match on the first item only: "C:" matches a disk whose Path is
                    // "C:\", and the first matching disk wins.
                    disk = FreeDiskSpaceInfos.FirstOrDefault(i => i.Path.StartsWith(command.Items[0]));
                    if (disk == null)
                    {
                        _log.Info(String.Format("Disk {0} to shredding not found", command.Items[0]));
                        return;
                    }
                }

                // Switches the main window to this screen before selecting, with events fired so
                // other listeners learn of the new selection.
                _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
                OnMarkFreeDiskSpaceOnDiskTreePanelEventExecuted(new MarkDiskArg { Disk = disk, FireEvent = true, IsSelected = true });
            }
        }

        /// <summary>
        /// Invoked when DiskFilesAdded event triggered
        /// </summary>
        /// <param name="files"></param>
        public void OnDiskFilesAddedEventCompleted(IDictionary<String, IEnumerable<FileInfoToRecover>> files)
        {
            // Queued files are ignored from Began until a new session starts, including after the
            // wipe has ended.
            if (_isShreddingInProgress)
                return;


            if (QueueFreeDiskSpaceFilesInfos != null && QueueFreeDiskSpaceFilesInfos.Count > 0)
            {
                // Clearing first means an empty or null input leaves the queue empty, but without
                // a change notification.
                QueueFreeDiskSpaceFilesInfos.Clear();
            }

            if (files != null && files.Count() > 0)
            {
                //Update discs free disk space information
                QueueFreeDiskSpaceFilesInfos = new Dictionary<String, IEnumerable<FileInfoToRecover>>(files);

                //for refresh the list view
                var dv = view;
                if (dv != null && FreeDiskSpaceInfos != null && FreeDiskSpaceInfos.Count() > 0)
                {
                    // Only the first key is used to choose which disk to show, matched as a prefix
                    // of the disk path.
                    var diskInfo = FreeDiskSpaceInfos.FirstOrDefault(f => f.Path.StartsWith(files.First().Key));

                    if (diskInfo != null)
                    {
                        var selectedItemChanged = false;

                        var selectedDiskInfo = (DiskInfo) dv.DriveInfosTreeView.SelectedItem;
                        // Assigning the item that is already selected does not change the
                        // selection, so the view's handler is then called directly with null
                        // arguments to refresh the file list.
                        if (selectedDiskInfo != null && selectedDiskInfo.Path == diskInfo.Path)
                        {
                            selectedItemChanged = true;
                        }

                        dv.DriveInfosTreeView.SelectedItem = diskInfo;

                        if (selectedItemChanged)
                        {
                            dv.DriveInfosTreeView_SelectionChanged(null, null);
                        }

                        // Shows the file list and narrows the tree to one column, then tells other
                        // listeners to adjust their layout.
                        dv.lvFileInfos.Visibility = Visibility.Visible;
                        dv.DriveInfosTreeView.SetValue(Grid.ColumnSpanProperty, 1);

                        _eventAggregator.GetEvent<FreeDiskSpaceAdjustUI>().Publish(true);
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last rescan; compared against now to throttle file system events.
        /// </summary>
        private DateTime _latestUpdate = DateTime.Now;

        /// <summary>
        /// Invoked when a file is created, changed or deleted in a monitored path
        /// </summary>
        private void _fileSystemMonitorService_FileSystemEvent(object sender, FileSystemEventArgs e)
        {
            // Disabled from Began until a new session starts, so no rescans happen while a wipe is
            // marked in progress.
            if (!IsEnabled)
                return;
            
            // Throttle: checks are skipped for one minute after the last one.
            if ((DateTime.Now - _latestUpdate).TotalMinutes < 1)
                return;
            // Updated before the check, so a rescan that finds no change still starts a new one
            // minute window.
            _latestUpdate = DateTime.Now;

            bool needUpdate = false;
            var latest = _folderInfoService.GetDiskInfos();
            foreach (var di in latest)
            {
                var found = FreeDiskSpaceInfos.Where(i => i.Path.StartsWith(di.Path)).FirstOrDefault();
                // Flags a change beyond one percent: a stored Size of 100 against a new Size of 98
                // gives 102.04, a deviation of 2.04, so the list is reloaded. A new Size of 0
                // gives infinity and triggers an update; both Sizes 0 give NaN, which compares
                // false.
                if (found != null && Math.Abs(100.0 - (((double)found.Size / (double)di.Size) * 100.0)) > 1.0)
                {
                    needUpdate = true;
                    break;
                }
            }

            // A different disk count also triggers a reload; without a WPF application nothing is
            // reloaded.
            if (Application.Current != null && (latest.Count() != FreeDiskSpaceInfos.Count() || needUpdate))
            {
                // The reload replaces a bound property and attaches handlers, so it is queued to
                // the UI dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateDisksListDetails();
                }));
            }
        }

        /// <summary>
        /// Invoked when MarkFreeDiskSpaceOnDiskTreePanel event triggered
        /// </summary>
        /// <param name="evnt"></param>
        public void OnMarkFreeDiskSpaceOnDiskTreePanelEventExecuted(MarkDiskArg evnt)
        {
            // A null disk becomes an empty path, which applies the state to every disk.
            SetSelectionStateOfFreeDiskSpace(evnt.Disk == null ? string.Empty : evnt.Disk.Path, evnt.IsSelected, evnt.FireEvent);
        }

        /// <summary>
        /// Executes when SelectDiskToShreddingFreeSpace command called
        /// </summary>
        private bool OnSelectDiskToShreddingFreeSpaceCanExecuted(object dummy)
        {
            return IsEnabled;
        }

        /// <summary>
        ///  Invoked when SelectDiskToShreddingFreeSpace command called
        /// </summary>
        /// <param name="disk"></param>
        public void OnSelectDiskToShreddingFreeSpaceExecuted(DiskInfo disk)
        {
            // Toggles at once when no wipe is marked; after a wipe ends it asks for a new session
            // first, and before it ends the click does nothing and shows no warning.
            if (!_isShreddingInProgress)
            {
                ToggleSelection(disk);
            }
            else
            {
                if (_isNewSessionReady)
                {
                    var result = MessageBox.ShowModal(MessageBoxType.Question, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                    if (result == MessageBoxResult.Yes)
                    {
                        _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                        // Runs after the publish has cleared both flags, so the disk toggles as in
                        // the normal case.
                        ToggleSelection(disk);
                    }
                }
            }
        }

        private void ToggleSelection(DiskInfo disk)
        {
            // Flips the passed object itself; SetSelectionStateOfFreeDiskSpace then sets every
            // listed disk with an equal Path to the same value and publishes one event for each.
            disk.IsSelected = !disk.IsSelected;

            SetSelectionStateOfFreeDiskSpace(disk.Path, disk.IsSelected);
        }

        #endregion

        #region Private Helpers

        private void UpdateDisksListDetails()
        {
            // Replaces the whole list; handlers are attached only to the items returned here.
            FreeDiskSpaceInfos = _folderInfoService.GetDiskInfos();

            _eventAggregator.GetEvent<DiskFreeSpaceCollectionInitializedEvent>().Publish(FreeDiskSpaceInfos);

            foreach (var d in FreeDiskSpaceInfos)
            {
                // Each selection change on a disk republishes whether any disk is selected.
                d.PropertyChanged += d_PropertyChanged;
            }
        }

        void d_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Recomputed over the whole list on every change, so selecting all of n disks
                // publishes this n times.
                _eventAggregator.GetEvent<AnyDisksToShreddingSelectedChangedEvent>().Publish(FreeDiskSpaceInfos.Any(u => u.IsSelected));
            }
        }

        private void OnPluggableDeviceListUpdatedEventExecuted(bool flag)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdateDisksListDetails();
                }));
            }
        }

        /// <summary>
        /// An empty disk path matches every disk; a null state inverts each one in turn; fireEvent
        /// false changes only the flags. Example: inverting with A selected and B not publishes a
        /// deleted event for A and an added event for B.
        /// </summary>
        private void SetSelectionStateOfFreeDiskSpace(string disk, bool? state, bool fireEvent = true)
        {
            var diskSpaceChosenEvent = _eventAggregator.GetEvent<DiskFreeSpaceSelectionAddedEvent>();
            var diskSpaceUnchosenEvent = _eventAggregator.GetEvent<DiskFreeSpaceSelectionDeletedEvent>();

            // ToList takes a snapshot, so handlers that run from the IsSelected changes cannot
            // disturb the loop.
            foreach (var childInfo in FreeDiskSpaceInfos.Where(i => disk == "" || i.Path == disk).ToList())
            {
                childInfo.IsSelected = state.HasValue ? state.Value : !childInfo.IsSelected;

                if (fireEvent)
                {
                    if (childInfo.IsSelected)
                    {
                        diskSpaceChosenEvent.Publish(childInfo);
                    }
                    else
                    {
                        diskSpaceUnchosenEvent.Publish(childInfo);
                    }
                }
            }
        }

        #endregion //Helpers

        /// <summary>
        /// A protected method that handles value changed event for Selection Command
        /// </summary>
        /// <param name="propertyName">The name of property that was changed</param>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            // Choosing a selection command runs the action deferred on the dispatcher, so the
            // property change finishes before ChangeSelection resets SelectionCommand. The Choise
            // entry is skipped so that this reset does not run the action again.
            if (propertyName == "SelectionCommand")
            {
                // Null when SelectionCommands has no Choise entry, because the resets use
                // FirstOrDefault.
                if (SelectionCommand == null)
                    return;
                if (SelectionCommand.SelectionCommandType == SelectionCommandType.Choise)
                    return;

                Application.Current.Dispatcher.BeginInvoke(new Action(StartSessionIfNeed));
            }
        }

        private void StartSessionIfNeed()
        {
            // Same gating as OnSelectDiskToShreddingFreeSpaceExecuted; if the user declines or the
            // wipe has not ended, SelectionCommand keeps the chosen entry.
            if (!_isShreddingInProgress)
            {
                ChangeSelection();
            }
            else
            {
                if (_isNewSessionReady)
                {
                    var result = MessageBox.ShowModal(MessageBoxType.Question, MessageButtons.YesNo, "New Session Required", "Last shredding report will be cleared and new session started.");
                    if (result == MessageBoxResult.Yes)
                    {
                        _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                        ChangeSelection();
                    }
                }
            }
        }

        private void ChangeSelection()
        {
            if (_isShreddingInProgress)
            {
                // While a wipe runs, the request is dropped and the picker is returned to Choise.
                SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
                return;
            }

            // Choise and any other type change nothing and only reach the reset below.
            if (SelectionCommand.SelectionCommandType == SelectionCommandType.UncheckAll)
            {
                SetSelectionStateOfFreeDiskSpace("", false);
            }
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.SelectAll)
            {
                SetSelectionStateOfFreeDiskSpace("", true);
            }
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.InvertAll)
            {
                SetSelectionStateOfFreeDiskSpace("", null);
            }

            // Resets the picker to Choise so that the same action can be chosen again and raise a
            // property change.
            SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
        }
    }
}
