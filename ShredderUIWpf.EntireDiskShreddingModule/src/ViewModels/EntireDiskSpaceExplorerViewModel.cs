/*
 * Keeps the list of disks offered for whole-disk shredding, tracks which of them are selected, and
 * reports each change through Prism events. The list comes from IFolderInfoService. It is reloaded
 * on the UI dispatcher when pluggable devices change, or when file-system events show a changed
 * disk count or size. Selections reach SetSelectionStateOfEntireDiskSpace from the per-disk
 * command, the selection-command combo, an interop command or a mark event. Shredding events gate
 * all of this: once shredding begins, IsEnabled goes false, and selecting needs a new session,
 * which is offered only after shredding has ended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using SettingsConfiguration.Interop;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.EntireDiskShreddingModule.Repositories;
using Resources = ShredderUIWpf.EntireDiskShreddingModule.Properties.Resources;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.EntireDiskShreddingModule.ViewModels
{
    public class EntireDiskSpaceExplorerViewModel : NotificationObject
    {
        #region Field members

        private readonly IEventAggregator _eventAggregator;
        private readonly IFileSystemMonitorService _fileSystemMonitorService;
        private readonly IFolderInfoService _folderInfoService;
        private readonly ISelectionCommandRepository _selectionCommandRepository;        
        private readonly ILog _log = LogManager.GetLogger(typeof(EntireDiskSpaceExplorerViewModel));

        /// <summary>
        /// _isShreddingInProgress is set when any shredding begins and cleared only on
        /// StartNewSessionEvent. _isNewSessionReady is set when shredding ends. Together they pick
        /// one of three cases: select freely, prompt for a new session, or refuse.
        /// </summary>
        private bool _isShreddingInProgress;
        private IEnumerable<DiskInfo> _entireDiskSpaceInfos;
        private bool _isEnabled;
        private bool _isNewSessionReady;
        private SelectionCommand _selectionCommand;
        private IEnumerable<SelectionCommand> _selectionCommands;
        /// <summary>
        /// Throttles file-system handling to at most one disk check a minute. It is reset at the
        /// end of construction, so events in the first minute after creation are ignored too.
        /// </summary>
        private DateTime _latestUpdate = DateTime.Now;
        #endregion

        /// <summary>
        /// Order matters. SelectionCommands must be loaded before SelectionCommand takes its first
        /// entry, and First throws if the repository returns no commands. The disk list is loaded
        /// before any subscription, so the handlers find EntireDiskSpaceInfos filled.
        /// </summary>
        public EntireDiskSpaceExplorerViewModel(
            IEventAggregator eventAggregator,
            ISelectionCommandRepository selectionCommandRepository, IFolderInfoService folderInfoService,
            IFileSystemMonitorService fileSystemMonitorService
            )
        {
            _folderInfoService = folderInfoService;
            _eventAggregator = eventAggregator;
            _selectionCommandRepository = selectionCommandRepository;
            _fileSystemMonitorService = fileSystemMonitorService;
            SelectionCommands = _selectionCommandRepository.GetSelectionCommands();
            // Setting this runs the RaisePropertyChanged override. A non-Choise first entry queues
            // a selection change through Application.Current.
            SelectionCommand = SelectionCommands.First();

            UpdateDisksListDetails();

            _eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().
                Subscribe(OnMarkEntireDiskSpaceOnDiskTreePanelEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<PluggableDeviceListUpdatedEvent>().Subscribe(OnPluggableDeviceListUpdatedEventExecuted);
            _eventAggregator.GetEvent<InteropCommandEvent>().Subscribe(OnInteropCommandEventExecuted);
            IsEnabled = true;
            _latestUpdate = DateTime.Now;
            // One handler serves created, changed and deleted files. The event only triggers a
            // recheck; its file details are not used.
            _fileSystemMonitorService.CreatedFileEventEx += FileSystemMonitorServiceFileSystemEvent;
            _fileSystemMonitorService.ChangedFileEventEx += FileSystemMonitorServiceFileSystemEvent;
            _fileSystemMonitorService.DeletedFileEventEx += FileSystemMonitorServiceFileSystemEvent;
        }

        /// <summary>
        /// Reloads the disk list when the disk count changes or any matching disk's size moves by
        /// more than 1%. Ignored while disabled and within a minute of the last check.
        /// </summary>
        private void FileSystemMonitorServiceFileSystemEvent(object sender, FileSystemEventArgs e)
        {
            if (!IsEnabled) { return; }
            if ((DateTime.Now - _latestUpdate).TotalMinutes < 1){return;}
            _latestUpdate = DateTime.Now;
            // The match is by prefix: a listed disk whose path starts with the new path. Example:
            // a size listed as 500 that now reads 494 gives 100 - 500/494*100 ≈ -1.21, above 1 in
            // magnitude, so a reload is queued. A new size of 498 gives about -0.40 and is
            // ignored.
            var diskInfos = _folderInfoService.GetDiskInfos();
            // check size if file was not found any new disk
            var cond =
                diskInfos.Select(di => new { di, fdi = EntireDiskSpaceInfos.FirstOrDefault(i => i.Path.StartsWith(di.Path)) }).
                    Where(bm => bm.fdi != null).
                    Where(bm => Math.Abs(100 - (double)bm.fdi.Size / bm.di.Size * 100) > 1).
                    Select(bm => bm.di).Any();
            // BeginInvoke queues the reload on the UI dispatcher, so the bound collection is
            // replaced there. When Application.Current is null, nothing is reloaded.
            if (Application.Current != null && ((diskInfos.Count() != EntireDiskSpaceInfos.Count()) || cond))
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action) (UpdateDisksListDetails));
            }
        }

        /// <summary>
        /// Any shredding start disables this panel. A start from another source also clears every
        /// disk selection, with added and deleted events fired. Ended only marks that a new session
        /// may be offered; the flags go back only on StartNewSessionEvent.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            if (arg.State == ShreddingState.Began)
            {
                _isShreddingInProgress = true;
                IsEnabled = false;
                if (arg.Source != ShreddingSource.EntireDiskSpace)
                {
                    SetSelectionStateOfEntireDiskSpace("", false);
                }
            }
            else if (arg.State == ShreddingState.Ended)
            {
                _isNewSessionReady = true;
            }
        }

        /// <summary>
        /// This class both publishes and subscribes to StartNewSessionEvent. A confirmed prompt
        /// here therefore resets these flags as well, and the next selection goes ahead without a
        /// prompt.
        /// </summary>
        public void OnStartNewSessionEventExecuted(bool flag)
        {
            IsEnabled = true;
            _isNewSessionReady = false;
            _isShreddingInProgress = false;
        }

        /// <summary>
        /// Only the first item is used. It is either "all" (any case), which leaves info null and
        /// so selects every disk, or a prefix matched against disk paths. For example, "C:" matches
        /// a disk whose path starts with "C:". During shredding, the command either asks for a new
        /// session or warns and stops.
        /// </summary>
        private void OnInteropCommandEventExecuted(ShredderCommand command)// interop
        {
            if (command.Command == CommandType.EntireDiskSpaceToShredderDisk)
            {
                _log.Info("Adding to shredding view");

                _log.Info(string.Format("Processing command {0}", command.Command));
                if (_isShreddingInProgress)
                {
                    if (_isNewSessionReady)
                    {
                        if (MessageBox.ShowModal(MessageBoxType.Confirmation, MessageButtons.OkCancel,
                                                 "New Session Required",
                                                 "Last shredding report will be cleared and new session started.")
                            == MessageBoxResult.OK)
                        {
                            _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.OK,
                            Resources.Start_Shredding,
                            Resources.Shredding_Need_NewSession_Opened);
                        return;
                    }
                }


                // Checked only after the session logic, so an empty command can still have started
                // a new session.
                if (command.Items == null
                    || command.Items.Length == 0)
                {
                    _log.Info("Command doesn't contain any disk(s)");
                    return;
                }

                _log.Info("Adding to shredding view");

                DiskInfo info = null;
                // if user wishes to eradicate all disk(s) there is no need to compare any further
                if (String.Compare(command.Items[0], "all", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    info =
                        EntireDiskSpaceInfos.FirstOrDefault(
                            i => i.Path.StartsWith(command.Items[0]));
                    if (info == null)
                    {
                        _log.Info(string.Format("Disk {0} to shredding not found", command.Items[0]));
                        return;
                    }
                }

                // The main window switches to the whole-disk view first. A null info then becomes
                // an empty path, which marks every disk selected with events fired.
                _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.EntireDiskSpace);

                OnMarkEntireDiskSpaceOnDiskTreePanelEventExecuted(new MarkDiskArg {Disk = info, FireEvent = true, IsSelected = true});
            }
        }

        /// <summary>
        /// An absent disk means all disks, because the empty path matches every entry in
        /// SetSelectionStateOfEntireDiskSpace.
        /// </summary>
        public void OnMarkEntireDiskSpaceOnDiskTreePanelEventExecuted(MarkDiskArg evnt)
        {
            SetSelectionStateOfEntireDiskSpace(evnt.Disk == null ? string.Empty : evnt.Disk.Path, evnt.IsSelected,
                                     evnt.FireEvent);
        }

        /// <summary>
        /// Runs through SelectDiskToShreddingEntireSpace. Outside shredding it flips the disk.
        /// During shredding it acts only if shredding has ended and the user confirms a new
        /// session; otherwise the click does nothing.
        /// </summary>
        public void OnSelectDiskToShreddingEntireSpaceExecuted(DiskInfo disk)
        {
            if (!_isShreddingInProgress)
            {
                ToggleSelection(disk);
                return;
            }
            if (_isNewSessionReady
                && MessageBox.ShowModal(MessageBoxType.Confirmation, MessageButtons.OkCancel, "New Session Required",
                                        "Last shredding report will be cleared and new session started.")
                == MessageBoxResult.OK)
            {
                _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                ToggleSelection(disk);
            }
        }

        private void ToggleSelection(DiskInfo disk)
        {
            // IsSelected is flipped here and then passed as an explicit state.
            // SetSelectionStateOfEntireDiskSpace then sets that same value on each disk with
            // exactly this path and publishes the matching added or deleted event.
            disk.IsSelected = !disk.IsSelected;
            SetSelectionStateOfEntireDiskSpace(disk.Path, disk.IsSelected);
        }


        /// <summary>
        /// Replaces the whole collection, announces it with
        /// DiskEntireSpaceCollectionInitializedEvent, and hooks each DiskInfo so that a later
        /// IsSelected change republishes whether any disk is selected.
        /// </summary>
        private void UpdateDisksListDetails()
        {
            EntireDiskSpaceInfos = _folderInfoService.GetDiskInfos();
            _eventAggregator.GetEvent<DiskEntireSpaceCollectionInitializedEvent>().Publish(EntireDiskSpaceInfos);
            foreach (DiskInfo info in EntireDiskSpaceInfos)
            {
                info.PropertyChanged += DiskInfoPropertyChanged;
            }            
        }

        private void DiskInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Recomputed over all disks, not from the one that changed, so the published flag
            // stays true while at least one disk is still selected.
            if (e.PropertyName == "IsSelected")
            {
                _eventAggregator.GetEvent<AnyDisksToShreddingSelectedChangedEvent>().Publish(
                    EntireDiskSpaceInfos.Any(u => u.IsSelected));
            }
        }

        private void OnPluggableDeviceListUpdatedEventExecuted(bool flag)
        {
            // A device change reloads without the one-minute throttle or the size comparison used
            // on the file-system path.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(
                    (Action) (UpdateDisksListDetails));
            }
        }

        /// <summary>
        /// An empty disk string matches every entry; any other value matches only exactly equal
        /// paths. A state of true or false sets that value, and null inverts each disk on its own.
        /// Example: with A selected and B not, null deselects A and publishes deleted, then selects
        /// B and publishes added. With fireEvent false, values still change but no added or deleted
        /// events are sent.
        /// </summary>
        private void SetSelectionStateOfEntireDiskSpace(string disk, bool? state, bool fireEvent = true)
        {
            var addedEvent = _eventAggregator.GetEvent<DiskEntireSpaceSelectionAddedEvent>();
            var deletedEvent = _eventAggregator.GetEvent<DiskEntireSpaceSelectionDeletedEvent>();

            // ToList takes the matching disks before any of them is changed.
            foreach (var d in EntireDiskSpaceInfos.Where(i => disk == "" || i.Path == disk).ToList())
            {
                d.IsSelected = state.HasValue ? state.Value : !d.IsSelected;
                if (!fireEvent) { continue; }
                if (d.IsSelected)
                {
                    addedEvent.Publish(d);
                }
                else
                {
                    deletedEvent.Publish(d);
                }
            }
        }


        /// <summary>
        /// Every property setter in this class passes through here. The null check matters because
        /// ChangeSelection sets SelectionCommand through FirstOrDefault.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            // Only a non-Choise choice acts. It is queued, so the reset to Choise in
            // ChangeSelection happens outside this setter call.
            if ((propertyName != "SelectionCommand") || (SelectionCommand == null)) { return; }
            if (SelectionCommand.SelectionCommandType != SelectionCommandType.Choise)
                Application.Current.Dispatcher.BeginInvoke((Action)StartSessionIfNeed);
        }

        /// <summary>
        /// Uses the same three cases as OnSelectDiskToShreddingEntireSpaceExecuted. If the prompt
        /// is refused, or shredding has not ended, ChangeSelection is not called and the combo
        /// keeps showing the picked command.
        /// </summary>
        private void StartSessionIfNeed()
        {
            if (!_isShreddingInProgress)
            {
                ChangeSelection();
                return;
            }
            if (_isNewSessionReady
                &&
                MessageBox.ShowModal(MessageBoxType.Confirmation, MessageButtons.OkCancel, "New Session Required",
                                     "Last shredding report will be cleared and new session started.")
                == MessageBoxResult.OK)
            {
                _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
                ChangeSelection();
            }
        }

        private void ChangeSelection()
        {
            // If the flag is still set, only the reset to Choise happens and no disk changes.
            if (_isShreddingInProgress)
            {
                SelectionCommand =
                    SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
                return;
            }
            // Choise and any other type pass through the switch with no change to any disk.
            switch (SelectionCommand.SelectionCommandType)
            {
                case SelectionCommandType.SelectAll:
                    SetSelectionStateOfEntireDiskSpace("", true);
                    break;
                case SelectionCommandType.UncheckAll:
                    SetSelectionStateOfEntireDiskSpace("", false);
                    break;
                case SelectionCommandType.InvertAll:
                    SetSelectionStateOfEntireDiskSpace("", null);
                    break;
            }
            // Resetting to Choise lets the same choice be picked again. Choise does not queue
            // another change, so this does not loop.
            SelectionCommand = SelectionCommands.FirstOrDefault(u => u.SelectionCommandType == SelectionCommandType.Choise);
        }

        #region Properties

        /// <summary>
        /// UpdateDisksListDetails replaces the whole value. Every query in this class reads the
        /// list through this property.
        /// </summary>
        public IEnumerable<DiskInfo> EntireDiskSpaceInfos
        {
            get { return _entireDiskSpaceInfos; }
            set
            {
                _entireDiskSpaceInfos = value;
                RaisePropertyChanged(() => EntireDiskSpaceInfos);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
                // Raising this makes bindings read the command again, and each read builds a new
                // DelegateCommand.
                RaisePropertyChanged(() => SelectDiskToShreddingEntireSpace);
            }
        }

        /// <summary>
        /// The command has no can-execute delegate; its execute is
        /// OnSelectDiskToShreddingEntireSpaceExecuted.
        /// </summary>
        public ICommand SelectDiskToShreddingEntireSpace
        {
            get
            {
                return new DelegateCommand<DiskInfo>(OnSelectDiskToShreddingEntireSpaceExecuted);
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

        /// <summary>
        /// Set by the view's binding and by code. Every set, even to the same value, goes through
        /// RaisePropertyChanged and can queue a selection action.
        /// </summary>
        public SelectionCommand SelectionCommand
        {
            get { return _selectionCommand; }
            set
            {
                _selectionCommand = value;
                RaisePropertyChanged(() => SelectionCommand);
            }
        }

        #endregion
    }
}
