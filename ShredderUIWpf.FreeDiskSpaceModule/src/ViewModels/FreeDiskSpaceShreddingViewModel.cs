/*
 * Keeps the queue of disks whose free space is to be wiped and drives one wipe of them at a time.
 * Disks enter and leave the queue through event-aggregator events from the disk tree panel and the
 * scanner, and each change is mirrored back to the tree through
 * MarkFreeDiskSpaceOnDiskTreePanelEvent with FireEvent false. A Start request is checked and
 * confirmed, and then the ticked disks are gathered in the tree's sorted order and handed to a
 * DiskWipeOperation. Progress and completion callbacks update each disk's state and publish
 * overall progress and shredding events. _runningWipe, disksInQueue, IsShreddingBegun and
 * _isShreddingPaused are shared by all handlers and are reset by StartNewSessionEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Unity;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.TrialModule.Views;
using ShredderUIWpf.FreeDiskSpaceModule.Models;
using ShredderUIWpf.FreeDiskSpaceModule.Properties;
using ShredderUIWpf.FreeDiskSpaceModule.Views;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.FreeDiskSpaceModule.ViewModels
{
    /// <summary>
    /// Most handlers that add or remove queue entries first check IsShreddingBegun on the calling
    /// thread and then queue their work to Application.Current's dispatcher, so the queue does not
    /// grow or shrink while any wipe is running.
    /// </summary>
    public class FreeDiskSpaceShreddingViewModel : NotificationObject
    {
        #region Fields
        readonly IFolderInfoService _folderInfoService;
        readonly IEventAggregator _eventAggregator;
        readonly ISettingsService _settingService;
        readonly IUnityContainer _container;
        private log4net.ILog _log = LogManager.GetLogger(typeof(FreeDiskSpaceShreddingViewModel));
        /// <summary>
        /// Null until a CurrentMethodChangedEvent arrives. A Start request is refused while it is
        /// null, and the wipe, progress and completion code read _method.Name.
        /// </summary>
        private WipeMethod _method;
        /// <summary>
        /// Must be assigned through View before BeginShredding or the select command runs, because
        /// both dereference View.DriveInfosTreeView.
        /// </summary>
        private FreeDiskSpaceShreddingView view;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Prism's Subscribe without a ThreadOption delivers each event on the publisher's thread,
        /// which is why several handlers below marshal their work to the dispatcher themselves.
        /// </summary>
        public FreeDiskSpaceShreddingViewModel(IFolderInfoService folderInfoService, IEventAggregator eventAggregator, ISettingsService settingsService, IUnityContainer container)
        {
            _folderInfoService = folderInfoService;
            _eventAggregator = eventAggregator;
            _settingService = settingsService;
            _container = container;

            // Created before the subscriptions, so no handler can see a null queue.
            QueueFreeDiskSpaceInfos = new ObservableCollection<ExtendedFreeDiskSpaceInfo>();
            _eventAggregator.GetEvent<DiskFreeSpaceSelectionAddedEvent>().Subscribe(OnFreeSpaceDiskSelectionAddedEventCompleted);
            _eventAggregator.GetEvent<DisksAddedEvent>().Subscribe(OnDisksAddedEventCompleted);
            _eventAggregator.GetEvent<DiskFreeSpaceSelectionDeletedEvent>().Subscribe(OnFreeSpaceDiskSelectionDeletedEventCompleted);
            _eventAggregator.GetEvent<CurrentMethodChangedEvent>().Subscribe(OnCurrentMethodChangedEventCompleted);
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Subscribe(OnShreddingRequestEventCompleted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<PluggableDeviceStateChangedEvent>().Subscribe(OnPluggableDeviceStateChangedEventCompleted);
            _eventAggregator.GetEvent<DiskFreeSpaceCollectionInitializedEvent>().Subscribe(OnDiskFreeSpaceCollectionInitializedEventExecuted);
            _eventAggregator.GetEvent<DiskFreeAfterScanningEvent>().Subscribe(OnDiskFreeAfterScanningEventExecuted);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Raising the command's change makes the binding read
        /// SelectDiskToShreddingFreeSpaceCommand again and get a new DelegateCommand, whose
        /// CanExecute then reflects the new flag.
        /// </summary>
        public bool IsShreddingBegun { get => _isShreddingBegun;
            set
            {
                _isShreddingBegun = value;
                RaisePropertyChanged(() => IsShreddingBegun);
                RaisePropertyChanged(() => IsNoShreddingBegun);
                RaisePropertyChanged(() => SelectDiskToShreddingFreeSpaceCommand);
            }
        }

        public bool IsNoShreddingBegun { get { return !IsShreddingBegun; } }
        public ObservableCollection<ExtendedFreeDiskSpaceInfo> QueueFreeDiskSpaceInfos
        {
            get { return _queueFreeDiskSpaceInfos; }
            set
            {
                _queueFreeDiskSpaceInfos = value;
                RaisePropertyChanged(() => QueueFreeDiskSpaceInfos);
            }
        }

        /// <summary>
        /// Built anew on each read from the current settings service, so each wipe takes the values
        /// in force when it starts. BufferSize works out to 3 * 1024 * 1024 * 4 = 12,582,912 bytes
        /// (12 MiB), DeleteAfterWipe is always true, and RepeatCount is cast to uint.
        /// </summary>
        private Settings wipeSettings
        {
            get
            {
                return new Settings()
                {
                    BufferSize = 3 * 1024 * 1024 * 4,
                    RepeatCount = (uint)_settingService.RepeatCount,
                    ZeroAfterWipe = _settingService.ZeroAfterWipe,
                    DeleteAfterWipe = true,
                    WipeNames = _settingService.WipeNames,
                    UnlockFiles = _settingService.UnlockFiles
                };
            }
        }
        /// <summary>
        /// Each read returns a new command instance. Its CanExecute is false while IsShreddingBegun
        /// is set.
        /// </summary>
        public ICommand SelectDiskToShreddingFreeSpaceCommand { get { return new DelegateCommand<ExtendedFreeDiskSpaceInfo>(OnSelectDiskToShreddingFreeSpaceCommandExecuted, OnSelectDiskToShreddingFreeSpaceCommandCanExecuted); } }
        public FreeDiskSpaceShreddingView View { get => view; set => view = value; }
        #endregion Properties

        #region Commands Methods
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            // A Began event from another module clears this queue. This module's own Began keeps
            // the queue, since its disks are being wiped.
            if (arg.State == Common.Events.ShreddingState.Began)
            {
                // The flag is set whatever the source, so the selection handlers ignore new input
                // while any module is shredding.
                IsShreddingBegun = true;
                if (arg.Source == Common.Events.ShreddingSource.FreeDiskSpace) { return; }
                QueueFreeDiskSpaceInfos.Clear();
            }
        }
        /// <summary>
        /// A finished scan puts every scanned disk into the queue, ticks it on the tree, and then
        /// asks to start. The start path still needs a method, at least one ToShredding disk, the
        /// FreeDiskSpaceModule workspace and the user's confirmation.
        /// </summary>
        private void OnDiskFreeAfterScanningEventExecuted(IEnumerable<DiskInfo> disks)
        {
            if (Application.Current != null)
            {
                // The flag is checked before the work is queued, so a wipe that begins after this
                // point does not stop the queued additions.
                if (IsShreddingBegun) return;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    foreach (var diskInfo in disks)
                    {
                        CheckDisk(diskInfo);
                        _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg()
                        {
                            Disk = new DiskInfo { Path = diskInfo.Path },
                            FireEvent = false,
                            IsSelected = true
                        });
                    }
                    // Published inside the same dispatcher action, after every disk has been
                    // added, so the start checks see the full queue.
                    _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Start);
                }));
            }
        }
        /// <summary>
        /// Clears IsShreddingBegun first, which enables the select command again. It then empties
        /// the queue, unticks each removed disk on the tree and forgets the previous operation, so
        /// the next Start request goes through the start branch.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool res)
        {
            IsShreddingBegun = false;
            // Iterates over a ToArray snapshot because removing from the ObservableCollection
            // while enumerating it directly would throw.
            foreach (ExtendedFreeDiskSpaceInfo item in QueueFreeDiskSpaceInfos.ToArray())
            {
                QueueFreeDiskSpaceInfos.Remove(item);
                _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg()
                {
                    Disk = item,
                    FireEvent = false,
                    IsSelected = false
                });
            }
            _disksSelected = 0;
            // Detaching the handlers keeps a late callback from the old operation from updating or
            // publishing for this view model.
            if (_runningWipe != null)
            {
                _runningWipe.OnCompleted -= _runningWipe_OnCompleted;
                _runningWipe.OnProgress -= wipeProgress;
                _runningWipe.OnTrialCountUpdate -= _runningWipe_OnTrialCountUpdate;
            }
            _runningWipe = null;
            _log.Info("New shredding session started");
        }
        public void OnFreeSpaceDiskSelectionAddedEventCompleted(DiskInfo item)
        {

            if (Application.Current != null)
            {
                if (IsShreddingBegun) return;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    CheckDisk(item);
                }));
            }
        }
        /// <summary>
        /// The disks arrive as strings and are matched case-insensitively as prefixes of the known
        /// disk paths. For example, "c:" matches a disk whose path is "C:\". The first match wins,
        /// and strings that match nothing are skipped. Unlike the other selection handlers, this
        /// one runs on the caller's thread.
        /// </summary>
        public void OnDisksAddedEventCompleted(IEnumerable<string> disks)
        {
            
            if (Application.Current != null)
            {
                if (IsShreddingBegun) return;
                var container = _folderInfoService.GetDiskInfos();
                foreach (string disk in disks)
                {
                    DiskInfo diskInfo = container.FirstOrDefault(u => u.Path.ToLower().StartsWith(disk.ToLower()));
                    if (diskInfo != null)
                    {
                        CheckDisk(diskInfo);
                        _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg()
                        {
                            Disk = new DiskInfo { Path = diskInfo.Path },
                            FireEvent = false,
                            IsSelected = true
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Adds or updates an entry, keyed by exact Path, so a disk never appears twice. An
        /// existing entry keeps its Caption and Size but is ticked again and reset to ToShredding.
        /// An entry left Unmounted, Done or Fail therefore becomes eligible to wipe again.
        /// </summary>
        private void CheckDisk(DiskInfo item)
        {
            ExtendedFreeDiskSpaceInfo extendedFreeDiskSpaceInfo = QueueFreeDiskSpaceInfos.FirstOrDefault(i => i.Path == item.Path);

            if (extendedFreeDiskSpaceInfo == null)
            {
                extendedFreeDiskSpaceInfo = new ExtendedFreeDiskSpaceInfo()
                {
                    Caption = item.Caption,
                    Path = item.Path,
                    Size = item.Size,
                    Type = item.Type,
                    IsSelected = true,
                    State = Models.State.ToShredding
                };
                QueueFreeDiskSpaceInfos.Add(extendedFreeDiskSpaceInfo);
            }
            extendedFreeDiskSpaceInfo.IsSelected = true;
            extendedFreeDiskSpaceInfo.State = Models.State.ToShredding;
        }
        /// <summary>
        /// Removes the entry with exactly the same Path. A path that is not queued is ignored, and
        /// no tree mark is published from here.
        /// </summary>
        public void OnFreeSpaceDiskSelectionDeletedEventCompleted(DiskInfo item)
        {
            
            if (Application.Current != null)
            {
                if (IsShreddingBegun) return;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ExtendedFreeDiskSpaceInfo extendedFreeDiskSpaceInfo = QueueFreeDiskSpaceInfos.FirstOrDefault(i => i.Path == item.Path);
                    if (extendedFreeDiskSpaceInfo != null)
                    {
                        QueueFreeDiskSpaceInfos.Remove(extendedFreeDiskSpaceInfo);
                    }
                }));
            }
        }
        public void OnCurrentMethodChangedEventCompleted(WipeMethod method)
        {
            _method = method;
        }
        /// <summary>
        /// With no running wipe, the checks run in this order: method chosen, then at least one
        /// ticked ToShredding entry, then a Yes/No confirmation. Answering No returns without any
        /// change.
        /// </summary>
        public void OnShreddingRequestEventCompleted(ShreddingRequestState state)
        {
            // With no running wipe, only a Start request is handled, and only when this
            // module's workspace is active. Other requests are ignored in that case.
            if (_runningWipe == null)
            {
                if (state == ShreddingRequestState.Start &&
                ViewManagerService.Instance.ActiveWorkspace == "FreeDiskSpaceModule")
                {
                    if (_method == null)                        
                    {
                        MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.Ok, Resources.Start_Shredding, Resources.Shredding_Method_Missed_Message);
                        return;
                    }
                    if (QueueFreeDiskSpaceInfos.Count(u => u.IsSelected && u.State == Models.State.ToShredding) <= 0)
                    {
                        MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.Ok, Resources.Start_Shredding, Resources.Shredding_Item_Missed_Message);
                        return;
                    }
                    if (MessageBox.ShowModal(MessageBoxType.Ask, MessageButtons.YesNo, Resources.Start_Shredding, Resources.Start_Shredding_Message) == MessageBoxResult.Yes)
                    {
                        BeginShredding();
                        return;
                    }
                    return;
                }
            }
            else
            {
                // No shredding event is published here. The Ended event comes from
                // _runningWipe_OnCompleted if the operation then reports completion.
                if (state == ShreddingRequestState.Stop)
                {
                    _runningWipe.Stop();
                    return;
                }
                // Terminate stops the wipe the same way as Stop.
                if (state == ShreddingRequestState.Terminate)
                {
                    _runningWipe.Stop();
                    return;
                }
                if (state == ShreddingRequestState.Resume)
                {
                    // Resume is passed on and the paused flag cleared even if the wipe was not
                    // paused, which keeps the PauseResume toggle in step with this request.
                    _runningWipe.Resume();
                    _isShreddingPaused = false;
                    _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
                    {
                        Source = Common.Events.ShreddingSource.FreeDiskSpace,
                        State = Common.Events.ShreddingState.Resumed
                    });
                    return;
                }
                if (state == ShreddingRequestState.Pause)
                {
                    _runningWipe.Pause();
                    _isShreddingPaused = true;
                    _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
                    {
                        Source = Common.Events.ShreddingSource.FreeDiskSpace,
                        State = Common.Events.ShreddingState.Suspended
                    });
                    return;
                }
                // The toggle depends on _isShreddingPaused, which the explicit Pause and Resume
                // requests keep in step.
                if (state == ShreddingRequestState.PauseResume)
                {
                    if (!_isShreddingPaused)
                    {
                        _runningWipe.Pause();
                    }
                    else
                    {
                        _runningWipe.Resume();
                    }
                    _isShreddingPaused = !_isShreddingPaused;

                    _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
                    {
                        Source = Common.Events.ShreddingSource.FreeDiskSpace,
                        State = _isShreddingPaused ? Common.Events.ShreddingState.Suspended : Common.Events.ShreddingState.Resumed
                    });
                    return;
                }
            }
        }
        /// <summary>
        /// The parameter is ignored. Only the shredding flag decides.
        /// </summary>
        private bool OnSelectDiskToShreddingFreeSpaceCommandCanExecuted(object dummy)
        {
            return !IsShreddingBegun;
        }
        /// <summary>
        /// Clicking a disk toggles it between ToShredding and None. The tree panel is
        /// updated without raising a selection event back.
        /// </summary>
        public void OnSelectDiskToShreddingFreeSpaceCommandExecuted(ExtendedFreeDiskSpaceInfo di)
        {
            // Deselected disks go to None rather than keeping their old state, so the start check
            // and BeginShredding both skip them.
            di.IsSelected = !di.IsSelected;
            di.State = di.IsSelected ? Models.State.ToShredding : Models.State.None;
            // Selecting the item in the tree view needs View to be set.
            View.DriveInfosTreeView.SelectedItem = di;
            _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg()
            {
                Disk = new DiskInfo { Path = di.Path },
                FireEvent = false,
                IsSelected = di.IsSelected
            });
        }
        #endregion Commands Methods

        #region Private Methods
        /// <summary>
        /// Drops any previous operation, takes a snapshot of the ticked disks, checks registration
        /// and then starts the wipe.
        /// </summary>
        private void BeginShredding()
        {
            if (_runningWipe != null)
            {
                _runningWipe.OnCompleted -= _runningWipe_OnCompleted;
                _runningWipe.OnProgress -= wipeProgress;
                _runningWipe.OnTrialCountUpdate -= _runningWipe_OnTrialCountUpdate;
            }
            _runningWipe = null;

            // The order comes from the tree's default collection view, which may be sorted, rather
            // than from QueueFreeDiskSpaceInfos. This is the order in which wipeProgress
            // interprets disk indexes.
            var collectionView = CollectionViewSource.GetDefaultView(View.DriveInfosTreeView.ItemsSource) as ListCollectionView;
            if (collectionView == null)
            {
                throw new Exception("Impossible have access to sorted view collection");
            }
            disksInQueue = new List<string>();
            // For example, with a sorted view D:, C:, E: where only D: and E: are ticked
            // ToShredding, disksInQueue becomes ["D:..", "E:.."] and _disksSelected is 2.
            for (int i = 0; i < collectionView.Count; i++)
            {
                ExtendedFreeDiskSpaceInfo extendedFreeDiskSpaceInfo = collectionView.GetItemAt(i) as ExtendedFreeDiskSpaceInfo;
                // As in the start check, a disk unplugged or reconnected since it was ticked is
                // no longer ToShredding and is left out.
                if (extendedFreeDiskSpaceInfo.IsSelected && extendedFreeDiskSpaceInfo.State == Models.State.ToShredding)
                {
                    disksInQueue.Add(extendedFreeDiskSpaceInfo.Path);
                }
            }
            _disksSelected = disksInQueue.Count;
            // If the registration dialog returns false, nothing is wiped and IsShreddingBegun
            // stays false, but disksInQueue and _disksSelected keep the new snapshot.
            bool checkRegDialog = _container.Resolve<RegistrationForm>().InitRegDialog();
            if (!checkRegDialog)
            {
                return;
            }

            // The path array is built from disksInQueue, so index n in a progress report names the
            // same disk in both.
            var wipeOperation = new DiskWipeOperation(_method, wipeSettings, disksInQueue.ToArray());
            wipe(wipeOperation);
        }
        /// <summary>
        /// Starts the operation only if none is held. BeginShredding has just cleared _runningWipe,
        /// so this call goes through. The settings are logged, and a summary text is kept for the
        /// completion message.
        /// </summary>
        private void wipe(DiskWipeOperation operation)
        {
            if (_runningWipe != null) { return; }
            _log.Info(
                $"Shredding started. " +
                $"Settings a next: " +
                $"BufferSize-{operation.ShredSetting.BufferSize}, " +
                $"DeleteAfterWipe-{operation.ShredSetting.DeleteAfterWipe}, " +
                $"RepeatCount-{operation.ShredSetting.RepeatCount}, " +
                $"UnlockFiles-{operation.ShredSetting.UnlockFiles}, " +
                $"WipeNames-{operation.ShredSetting.WipeNames}, " +
                $"ZeroAfterWipe-{operation.ShredSetting.ZeroAfterWipe}, " +
                $"WipeFolders-{_settingService.WipeFolders}");
            _currentOperationInfo =
                $"Disks selected: {disksInQueue.Count} ({String.Join(", ", disksInQueue)})\n" +
                $"Delete after wiping: {operation.ShredSetting.DeleteAfterWipe}\n" +
                $"Repeat count: {operation.ShredSetting.RepeatCount}\n" +
                $"Unlock files: {operation.ShredSetting.UnlockFiles}\n" +
                $"Wipe folders: {_settingService.WipeFolders}\n" +
                $"Wipe names: {operation.ShredSetting.WipeNames}\n" +
                $"Zero after wipe: {operation.ShredSetting.ZeroAfterWipe}\n" +
                $"Method: {_method.Name}\n" +
                $"\nStarted at: {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}";

            // Reset so the completion figure reflects only this run's reports.
            _overallProgress = 0;
            _runningWipe = operation;
            // The handlers are attached before RunWorkerAsync so that no callback fired early is
            // lost.
            _runningWipe.OnCompleted += _runningWipe_OnCompleted;
            _runningWipe.OnProgress += wipeProgress;
            _runningWipe.OnTrialCountUpdate += _runningWipe_OnTrialCountUpdate;
            _runningWipe.RunWorkerAsync();
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
            {
                State = Common.Events.ShreddingState.Began,
                Source = Common.Events.ShreddingSource.FreeDiskSpace,
            });
            // The flag is set after publishing Began. OnShreddingEventExecuted sees the
            // FreeDiskSpace source and returns without clearing the queue.
            IsShreddingBegun = true;
            _isShreddingPaused = false;
        }
        /// <summary>
        /// Runs once per operation. The handlers are detached, but _runningWipe stays set, so later
        /// Start requests are ignored until StartNewSessionEvent clears it.
        /// </summary>
        private void _runningWipe_OnCompleted(RunWorkerCompletedEventArgs e)
        {
            _runningWipe.OnTrialCountUpdate -= _runningWipe_OnTrialCountUpdate;
            _runningWipe.OnProgress -= wipeProgress;
            _runningWipe.OnCompleted -= _runningWipe_OnCompleted;
            _log.Info("Shredding completed");
            // Only a run that had no error and was not cancelled publishes a final overall figure,
            // capped at 100. For example, a last report of 100.4 is sent as 100, while 97.5 is
            // sent unchanged. The path is empty and the estimated time is null.
            if (e.Error == null && !e.Cancelled)
            {
                _eventAggregator.GetEvent<ChangedOverallProgressFreeDisksEvent>().Publish(new ChangedOverallProgressEventArgs(
                    "",
                    _overallProgress >= 100 ? 100 : _overallProgress,
                    null,
                    _disksSelected,
                    _method.Name,
                    false));
            }
            // Ended is published for success, cancellation and error alike, so other modules
            // always see the wipe finish.
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
            {
                State = Common.Events.ShreddingState.Ended,
                Source = Common.Events.ShreddingSource.FreeDiskSpace,
            });
            // An error shows only a generic message. A cancelled run without an error still gets
            // the summary with its finish time.
            if (e.Error != null)
            {
                MessageBox.ShowModal(MessageBoxType.Error, MessageButtons.Ok, Resources.Notification, "Internal Error");
                return;
            }

            _currentOperationInfo += "\nFinished at: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            _log.Info($"Action: Wipe free disk space\n{_currentOperationInfo}");
            MessageBox.ShowModal(MessageBoxType.Information, MessageButtons.Ok, Resources.Shredding_completed + ": Deleted file(s)", _currentOperationInfo);
        }
        private void wipeProgress(Progress progress)
        {
            // The work is queued to the dispatcher, so the event thread does not wait on the
            // per-disk lookup and publishing, and the reports are applied one at a time in the
            // order they came, all before the completion, which the dispatcher runs after them.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    // Progress reports a disk only by its index, CurrentNumber, into disksInQueue.
                    // That list is filled in the sorted view's order, and its order must match the
                    // array handed to DiskWipeOperation. This lookup runs on the dispatcher, so
                    // any exception is only logged.
                    ExtendedFreeDiskSpaceInfo diskFreeSpaceExtendedInfo = QueueFreeDiskSpaceInfos
                        .Where(i => i.Path == disksInQueue[progress.FileProgress.CurrentNumber])
                        .FirstOrDefault();


                    // A report for a disk that is no longer queued is dropped entirely, and the
                    // overall progress is not published for it either.
                    if (diskFreeSpaceExtendedInfo == null) return;

                    diskFreeSpaceExtendedInfo.Process = progress.FileProgress.CurrentProgress;
                    diskFreeSpaceExtendedInfo.Step = progress.StepProgress.Step;
                    diskFreeSpaceExtendedInfo.Steps = progress.StepProgress.Steps;

                    // Failed reports are sorted by status code: unsupported file system, unmounted
                    // and stopped each get their own state. Any other failure becomes Fail and
                    // keeps the error message for display.
                    if (WipeStatusHelper.IsFailed(progress.FileProgress.StatusCode) || progress.IsFailed)
                    {
                        if (progress.FileProgress.StatusCode == WipeStatus.FileSystemNotSupported)
                        {
                            diskFreeSpaceExtendedInfo.State = Models.State.FileSystemNotSupport;
                        }
                        else
                        if (progress.FileProgress.StatusCode == WipeStatus.FileSystemUnmounted)
                        {
                            diskFreeSpaceExtendedInfo.State = Models.State.AbortedUnmounted;
                        }
                        else
                        if (progress.FileProgress.StatusCode == WipeStatus.Stopped)
                        {
                            diskFreeSpaceExtendedInfo.State = Models.State.Stopped;
                        }
                        else
                        {
                            diskFreeSpaceExtendedInfo.State = Models.State.Fail;
                            diskFreeSpaceExtendedInfo.ErrorMessage = progress.FileProgress.ErrorMessage;
                        }
                    }
                    else
                    {
                        // A disk counts as Done only once its own progress reaches 100.
                        diskFreeSpaceExtendedInfo.State = diskFreeSpaceExtendedInfo.Process < 100 ? Models.State.Shredding : Models.State.Done;
                    }
                    // Stored so that _runningWipe_OnCompleted can publish the last known overall
                    // figure.
                    _overallProgress = progress.OverallProgress.CurrentProgress;
                    _eventAggregator.GetEvent<ChangedOverallProgressFreeDisksEvent>().Publish(
                        new ChangedOverallProgressEventArgs(
                        diskFreeSpaceExtendedInfo.Path,
                        progress.OverallProgress.CurrentProgress,
                        progress.OverallProgress.EstimatedTime,
                        _disksSelected,
                        _method.Name,
                        false));
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }));
        }
        /// <summary>
        /// Each trial-count update from the operation is published on the dispatcher as Trial
        /// license details with that count.
        /// </summary>
        private void _runningWipe_OnTrialCountUpdate(int count)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                _eventAggregator.GetEvent<UpdateLicenseDetailsEvent>().Publish(
                    new LicenseDetails() { State = LicenseState.Trial, TryCount = count });
            }));
        }
        /// <summary>
        /// The device is matched as a case-sensitive prefix of an entry's Path, and the first match
        /// wins. A device that is not queued is ignored. This handler does not marshal to the
        /// dispatcher.
        /// </summary>
        protected void OnPluggableDeviceStateChangedEventCompleted(PluggableDeviceStateChangedEventArg args)
        {
            var target = QueueFreeDiskSpaceInfos.FirstOrDefault(i => i.Path.StartsWith(args.DeviceName));
            if (target == null) return;
            // Before a wipe, a disconnected disk is marked Unmounted. Any other state change
            // leaves the disk excluded until it is reselected.
            if (!IsShreddingBegun)
            {
                target.State = args.State == Common.Events.PluggableDeviceState.Detached ?
                    Models.State.Unmounted : Models.State.None;
            }
            else
            {
                // During a wipe, only a detach before the disk reaches 100 changes its state, so a
                // finished disk keeps Done and a reattach is ignored.
                if (args.State == Common.Events.PluggableDeviceState.Detached && target.Process < 100)
                {
                    target.State = Models.State.AbortedUnmounted;
                }
            }
        }
        /// <summary>
        /// Refreshes only the Size of queued entries from the new list, matching by exact Path.
        /// Entries missing from the list keep their old size, disks in the list that are not queued
        /// are not added, and a null list throws.
        /// </summary>
        public void OnDiskFreeSpaceCollectionInitializedEventExecuted(IEnumerable<DiskInfo> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException();
            }
            foreach (ExtendedFreeDiskSpaceInfo diskInfo in QueueFreeDiskSpaceInfos)
            {
                DiskInfo bdi = list.Where(i => i.Path == diskInfo.Path).FirstOrDefault();
                if (bdi == null) continue;
                diskInfo.Size = bdi.Size;
            }
        }
        #endregion Private Methods

        #region Fields
        private ShredderComInterop.Wiper.DiskWipeOperation _runningWipe;

        private int _disksSelected;
        private bool _isShreddingPaused = false;
        private List<string> disksInQueue = new List<string>();
        private string _currentOperationInfo;
        private bool _isShreddingBegun;
        private ObservableCollection<ExtendedFreeDiskSpaceInfo> _queueFreeDiskSpaceInfos;
        private double _overallProgress;
        #endregion Fields
    }
}
