/*
 * Backs a list of disks whose free space the user can mark for scanning, and keeps other modules
 * informed through the Prism event aggregator. The constructor loads the selection commands and
 * the disk list. It then subscribes to shredding, session and device events, and to the file
 * system monitor, which reloads the list when the disk count or a disk's size changes. Disk
 * clicks, list commands and the check-all event go through SetSelectionStateOfFreeDiskSpace, which
 * publishes an added or deleted event per disk. Two flags track a shredding run: once it begins,
 * selection is locked, and once it ends, the next selection first asks to start a new session.
 */
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.UndeleterModule.Repositories;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace ShredderUIWpf.UndeleterModule.ViewModels
{

    public class UndeleterExplorerViewModel : NotificationObject
    {

        private readonly IFolderInfoService _folderInfoService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISettingsService _settingService;
        private readonly ISelectionCommandRepository _selectionCommandRepository;
        private readonly IFileSystemMonitorService _fileSystemMonitorService;
        private readonly ILog _log = LogManager.GetLogger(typeof(UndeleterExplorerViewModel));
        /// <summary>
        /// Time reference for the one-minute throttle on file system events; the constructor sets
        /// it again after the initial load.
        /// </summary>
        private DateTime _latestUpdate = DateTime.Now;

        public UndeleterExplorerViewModel(IEventAggregator eventAggregator,
                                          ISettingsService settingsService,
                                          ISelectionCommandRepository selectionCommandRepository,
                                          IFolderInfoService folderInfoService,
                                          IFileSystemMonitorService fileSystemMonitorService)
        {
            _folderInfoService = folderInfoService;
            _eventAggregator = eventAggregator;
            _settingService = settingsService;
            _selectionCommandRepository = selectionCommandRepository;
            _fileSystemMonitorService = fileSystemMonitorService;

            // First() throws if the repository returns no commands; the chosen entry passes
            // through the RaisePropertyChanged override like any later change.
            SelectionCommands = _selectionCommandRepository.GetSelectionCommands();
            SelectionCommand = SelectionCommands.First();

            // Loaded before the subscriptions below, so the first
            // DiskFreeSpaceCollectionInitializedEvent goes out synchronously on the constructing
            // thread.
            UpdateDisksListDetails();

            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<PluggableDeviceListUpdatedEvent>().Subscribe(OnPluggableDeviceListUpdatedEventExecuted);
            _eventAggregator.GetEvent<AddDiskToScanFromExternalEvent>().Subscribe(AddDiskToScanFromExternalEventExecuted);
            _eventAggregator.GetEvent<CheckAllDisksToScanEvent>().Subscribe(OnCheckAllDisksToScanEventExecuted);
            IsEnabled = true;

            _latestUpdate = DateTime.Now;

            // All three file system notifications share one handler, which only decides whether
            // the disk list needs reloading.
            _fileSystemMonitorService.CreatedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
            _fileSystemMonitorService.ChangedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
            _fileSystemMonitorService.DeletedFileEventEx += _fileSystemMonitorService_FileSystemEvent;
        }

        /// <summary>
        /// Marks every disk and publishes DiskToScannigAddedEvent for each, with no check of the
        /// shredding flags.
        /// </summary>
        private void OnCheckAllDisksToScanEventExecuted(bool obj)
        {
            foreach (var disk in DiskInfos)
            {
                disk.IsSelected = true;
                SetSelectionStateOfFreeDiskSpace(disk.Path, disk.IsSelected);
            }
        }

        private void AddDiskToScanFromExternalEventExecuted(IEnumerable<string> obj)
        {

        }

        private void _fileSystemMonitorService_FileSystemEvent(object sender, FileSystemEventArgs e)
        {
            // Ignored while a shredding run has disabled the view.
            if (!IsEnabled)
            {
                return;
            }

            // Events arriving less than one minute after _latestUpdate are dropped before any disk
            // query is made.
            if ((DateTime.Now - _latestUpdate).TotalMinutes < 1)
            {
                return;
            }

            bool isScanningDiskChanged = false;
            var diskInfos = _folderInfoService.GetDiskInfos();
            foreach (var di in diskInfos)
            {
                // A known disk is matched by path prefix and flagged when the sizes differ by more
                // than one percent. For example, a cached 500 against a fresh 490 gives
                // 500/490*100 = 102.04, a difference of 2.04, so the list is reloaded.
                var disk = DiskInfos.Where(i => i.Path.StartsWith(di.Path)).FirstOrDefault();
                if (disk != null && Math.Abs(100 - ((double)disk.FullSize / (double)di.FullSize) * 100) > 1)
                {
                    isScanningDiskChanged = true;
                    break;
                }
            }

            if (Application.Current != null)
            {
                // A change in the number of disks also forces a reload, which is posted to the
                // application dispatcher so the list and its notifications are replaced on that
                // thread.
                if ((diskInfos.Count() != DiskInfos.Count()) || isScanningDiskChanged)
                {
                    Application.Current.Dispatcher.BeginInvoke((System.Action)(() => { UpdateDisksListDetails(); }));
                }
            }
        }

        public IEnumerable<DiskInfo> DiskInfos
        {
            get
            {
                return _diskInfos;
            }
            set
            {
                _diskInfos = value;
                RaisePropertyChanged(() => DiskInfos);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // The command getter builds a new DelegateCommand on every read, so raising it
                // here makes bindings fetch a fresh instance.
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
                RaisePropertyChanged(() => SelectDiskToShreddingFreeSpace);
            }
        }

        public ICommand SelectDiskToShreddingFreeSpace
        {
            get
            {
                return new DelegateCommand<DiskInfo>(OnSelectDiskToShreddingFreeSpaceExecuted);
            }
        }

        public IEnumerable<SelectionCommand> SelectionCommands
        {
            get
            {
                return _selectionCommands;
            }
            set
            {
                _selectionCommands = value;
                RaisePropertyChanged(() => SelectionCommands);
            }
        }

        public SelectionCommand SelectionCommand
        {
            get
            {
                return _selectionCommand;
            }
            set
            {
                _selectionCommand = value;
                RaisePropertyChanged(() => SelectionCommand);
            }
        }

        /// <summary>
        /// Began locks selection and disables the view. Ended only marks that a new session can be
        /// offered, and the view stays disabled until StartNewSessionEvent arrives.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            if (arg.State == ShreddingState.Began)
            {
                _isShreddingInProgress = true;
                IsEnabled = false;

                // Selections are cleared only when the run was started from another screen, and a
                // deleted event is published for each disk.
                if (arg.Source != ShreddingSource.RecoverScan)
                {
                    SetSelectionStateOfFreeDiskSpace("", false);
                }
            }
            else if (arg.State == ShreddingState.Ended)
            {
                _isNewSessionReady = true;
            }
        }

        /// <summary>
        /// Also runs when this object itself publishes StartNewSessionEvent. It clears both flags
        /// and deselects each disk directly, so no DiskToScannigDeletedEvent is published here.
        /// </summary>
        public void OnStartNewSessionEventExecuted(bool flag)
        {
            IsEnabled = true;
            _isNewSessionReady = false;
            _isShreddingInProgress = false;

            foreach (DiskInfo di in DiskInfos)
            {
                di.IsSelected = false;
            }
        }

        /// <summary>
        /// Before any run, a click toggles the disk; during a run that has not ended, the click
        /// does nothing.
        /// </summary>
        public void OnSelectDiskToShreddingFreeSpaceExecuted(DiskInfo disk)
        {
            if (!_isShreddingInProgress)
            {
                ToggleSelection(disk);

                return;
            }


            // After a finished run, accepting the prompt publishes StartNewSessionEvent. Prism
            // delivers it synchronously on the publisher thread by default, so
            // OnStartNewSessionEventExecuted clears the flags and all selections first, and the
            // toggle then selects just the clicked disk.
            if (_isNewSessionReady)
            {
                var messageBoxResult = ShredderUIWpf.Common.Model.MessageBox.ShowModal(messageBoxType: MessageBoxType.Information,
                                                                                       messageButtons: MessageButtons.OKCancel,
                                                                                       title: "New Session Required",
                                                                                       message: "Last shredding report will be cleared and new session started.");
                if (messageBoxResult == ShredderUIWpf.Common.Model.MessageBoxResult.OK)
                {
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    ToggleSelection(disk);
                }
            }
        }

        /// <summary>
        /// Flips the flag, then passes the new value explicitly, so the helper sets every disk with
        /// the same path to it and publishes the matching added or deleted event.
        /// </summary>
        private void ToggleSelection(DiskInfo disk)
        {
            disk.IsSelected = !disk.IsSelected;
            SetSelectionStateOfFreeDiskSpace(disk.Path, disk.IsSelected);
        }

        /// <summary>
        /// Each reload replaces the collection, announces it, and then attaches the property
        /// handler to the new items.
        /// </summary>
        private void UpdateDisksListDetails()
        {
            DiskInfos = _folderInfoService.GetDiskInfos();
            _eventAggregator.GetEvent<DiskFreeSpaceCollectionInitializedEvent>().Publish(DiskInfos);

            foreach (DiskInfo diskInfo in DiskInfos)
            {
                diskInfo.PropertyChanged += DiskInfoPropertyChanged;
            }
        }
        void DiskInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // Recomputed over the whole list on each IsSelected change, so subscribers receive
                // true while at least one disk remains selected.
                _eventAggregator.GetEvent<AnyDisksToScanSelectedChangedEvent>().Publish(DiskInfos.Any(u => u.IsSelected));
            }
        }
        private void OnPluggableDeviceListUpdatedEventExecuted(bool flag)
        {
            // The reload is posted to the dispatcher and skipped when no Application exists.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke((System.Action)(() => { UpdateDisksListDetails(); }));
            }
        }

        /// <summary>
        /// An empty disk path matches every disk, and a null state inverts each match instead of
        /// setting it. For example, with InvertAll, C selected and D not: C becomes unselected and
        /// publishes the deleted event, while D becomes selected and publishes the added event.
        /// </summary>
        private void SetSelectionStateOfFreeDiskSpace(string disk, bool? state, bool fireEvent = true)
        {
            var eventAddedAggregator = _eventAggregator.GetEvent<DiskToScannigAddedEvent>();
            var eventDeletedAggregator = _eventAggregator.GetEvent<DiskToScannigDeletedEvent>();

            // ToList takes a snapshot of the matches before the loop changes them.
            foreach (var i in DiskInfos.Where(i => disk == "" || i.Path == disk).ToList())
            {
                i.IsSelected = state.HasValue ? state.Value : !i.IsSelected;
                if (fireEvent)
                {
                    if (i.IsSelected)
                        eventAddedAggregator.Publish(i);
                    else
                        eventDeletedAggregator.Publish(i);
                }
            }
        }

        /// <summary>
        /// Choosing any entry other than Choise in the selection list acts as a one-shot
        /// command. The work is posted to the dispatcher so it runs after the current property
        /// notification completes.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            // The expression-based RaisePropertyChanged calls in the setters reach this override
            // with the property name as a string.
            if (propertyName == "SelectionCommand")
            {
                if (SelectionCommand == null)
                {
                    return;
                }

                if (SelectionCommand.SelectionCommandType == SelectionCommandType.Choise)
                {
                    return;
                }

                Application.Current.Dispatcher.BeginInvoke((System.Action)(() => { StartSessionIfNeed(); }));
            }
        }

        /// <summary>
        /// Same gating as a disk click: before any run the command applies, after a finished run it
        /// applies only once the user accepts a new session, and during a run nothing happens.
        /// </summary>
        private void StartSessionIfNeed()
        {
            if (!_isShreddingInProgress)
            {
                ChangeSelection();

                return;
            }

            if (_isNewSessionReady)
            {
                var messageBoxResult = ShredderUIWpf.Common.Model.MessageBox.ShowModal(messageBoxType: MessageBoxType.Information,
                                                                                       messageButtons: MessageButtons.OKCancel,
                                                                                       title: "New Session Required",
                                                                                       message: "Last shredding report will be cleared and new session started.");
                if (messageBoxResult == ShredderUIWpf.Common.Model.MessageBoxResult.OK)
                {
                    _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                    ChangeSelection();
                }
            }
        }

        private void ChangeSelection()
        {
            // While a run is in progress, the list returns to Choise without changing any disk.
            if (_isShreddingInProgress)
            {
                // FirstOrDefault yields null when no Choise entry exists, and the override also
                // stops on null.
                SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
                return;
            }

            if (SelectionCommand.SelectionCommandType == SelectionCommandType.SelectAll)
                SetSelectionStateOfFreeDiskSpace("", true);
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.UncheckAll)
                SetSelectionStateOfFreeDiskSpace("", false);
            else if (SelectionCommand.SelectionCommandType == SelectionCommandType.InvertAll)
                SetSelectionStateOfFreeDiskSpace("", null);

            // Resetting to Choise returns the list to its neutral entry, so the same command
            // can be picked again. This re-enters RaisePropertyChanged, which stops at the
            // Choise check.
            SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
        }

        /// <summary>
        /// Set when a run begins and cleared only by a new session; it gates disk clicks and list
        /// commands.
        /// </summary>
        private bool _isShreddingInProgress = false;
        private IEnumerable<DiskInfo> _diskInfos;
        private bool _isEnabled;
        private IEnumerable<SelectionCommand> _selectionCommands;
        private SelectionCommand _selectionCommand;
        /// <summary>
        /// Set when a run ends; while both flags are true, a selection first prompts for a new
        /// session.
        /// </summary>
        private bool _isNewSessionReady;
    }

}
