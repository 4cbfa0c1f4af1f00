/*
 * Keeps a queue of whole drives to wipe and runs one EntireDiskWipeOperation over the ticked
 * drives, all driven by application-wide events. Selection and scan events add or remove
 * ExtendedEntireDiskSpaceInfo rows in QueueDiskSpaceInfos, and they are ignored once
 * IsShreddingBegun is set. A Start request received while this module's workspace is active checks
 * the method and the selection and asks the user to confirm. BeginShredding then collects the
 * queued paths in the view's sorted order, blocks them and passes them to wipe. The operation's
 * callbacks are re-posted to the WPF dispatcher, where they update rows and republish progress and
 * state. StartNewSessionEvent clears the queue and drops the operation so that another wipe can
 * start.
 */
namespace ShredderUIWpf.EntireDiskShreddingModule.ViewModels
{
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
   using ShredderUIWpf.EntireDiskShreddingModule.Models;
   using ShredderUIWpf.EntireDiskShreddingModule.Properties;
   using ShredderUIWpf.EntireDiskShreddingModule.Views;
   using ShredderUIWpf.TrialModule.Views;

   using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
   using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;
   using Settings = ShredderComInterop.Wiper.Settings;

   public class EntireDiskSpaceShreddingViewModel : NotificationObject
   {
      private readonly IFolderInfoService _folderInfoService;

      private readonly IEventAggregator _eventAggregator;

      private readonly ISettingsService _settingService;

      private readonly IBlockerSystemMonitorService _blockerSystemMonitorService;

      private readonly IUnityContainer _container;

      private readonly IAutomaticRefresherService _automaticRefresherService;

      private readonly ILog _log = LogManager.GetLogger(typeof(EntireDiskSpaceShreddingViewModel));

      /// <summary>
      /// Set only by CurrentMethodChangedEvent. While it is null, a Start request shows a warning
      /// and goes no further.
      /// </summary>
      private WipeMethod _method;

      /// <summary>
      /// Assigned in wipe and cleared only by BeginShredding and OnStartNewSessionEventExecuted.
      /// ProcessResult leaves it set, so after a run finishes, Start requests are ignored until a
      /// new session begins.
      /// </summary>
      private EntireDiskWipeOperation _runningWipe;

      /// <summary>
      /// Number of paths BeginShredding put into disksInQueue. It is sent with every
      /// overall-progress event and reset to 0 by a new session.
      /// </summary>
      private int _disksSelected = 0;

      /// <summary>
      /// Pause state that the PauseResume toggle reads. Pause, Resume and PauseResume update it,
      /// and wipe resets it to false.
      /// </summary>
      private bool _isShreddingPaused;

      /// <summary>
      /// Summary text that wipe builds, ProcessResult extends with the finish time, and the
      /// completion message box shows.
      /// </summary>
      private string _currentOperationInfo;

      private bool _isShreddingBegun = false;

      /// <summary>
      /// Paths in the order they were passed to the operation. Progress reports find their row
      /// through this list by CurrentNumber, and ProcessResult unblocks every entry in it.
      /// </summary>
      private List<string> disksInQueue = new List<string>();

      private ObservableCollection<ExtendedEntireDiskSpaceInfo> _queueDiskSpaceInfos;

      /// <summary>
      /// Last overall percentage reported. wipe resets it to 0, and ProcessResult caps it at 100
      /// when it publishes the final value.
      /// </summary>
      private double _overallProgress = 0;

      /// <summary>
      /// Stores the services and subscribes the event handlers. The queue collection is created
      /// before any subscription, so no handler can find it null.
      /// </summary>
      public EntireDiskSpaceShreddingViewModel(
         IFolderInfoService folderInfoService, 
         IEventAggregator eventAggregator, 
         ISettingsService settingsService,
         IBlockerSystemMonitorService blockerSystemMonitorService, 
         IUnityContainer container,
         IAutomaticRefresherService automaticRefresherService)
      {
         _folderInfoService = folderInfoService;
         _eventAggregator = eventAggregator;
         _settingService = settingsService;
         _blockerSystemMonitorService = blockerSystemMonitorService;
         _container = container;
         _automaticRefresherService = automaticRefresherService;

         QueueDiskSpaceInfos = new ObservableCollection<ExtendedEntireDiskSpaceInfo>();


         _eventAggregator.GetEvent<DiskEntireSpaceSelectionAddedEvent>().Subscribe(OnEntireSpaceDiskSelectionAddedEventCompleted);
         _eventAggregator.GetEvent<DisksAddedEvent>().Subscribe(OnDisksAddedEventCompleted);
         _eventAggregator.GetEvent<DiskEntireSpaceSelectionDeletedEvent>().Subscribe(OnEntireSpaceDiskSelectionDeletedEventCompleted);
         _eventAggregator.GetEvent<CurrentMethodChangedEvent>().Subscribe(OnCurrentMethodChangedEventCompleted);
         _eventAggregator.GetEvent<ShreddingRequestEvent>().Subscribe(OnShreddingRequestEventCompleted);
         _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
         _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
         _eventAggregator.GetEvent<PluggableDeviceStateChangedEvent>().Subscribe(OnPluggableDeviceStateChangedEventCompleted);
         _eventAggregator.GetEvent<DiskEntireSpaceCollectionInitializedEvent>().Subscribe(OnDiskEntireSpaceCollectionInitializedEventExecuted);
         _eventAggregator.GetEvent<DiskEntireAfterScanningEvent>().Subscribe(OnDiskEntireAfterScanningEventExecuted);
      }

      /// <summary>
      /// Assigned from outside. BeginShredding and the select command both read DriveInfosTreeView
      /// from it, so it must be set before either runs.
      /// </summary>
      public EntireDiskSpaceShreddingView View { get; set; }

      public bool IsShreddingBegun
      {
         get
         {
            return _isShreddingBegun;
         }
         // Along with the flag and its inverse, the setter raises a notification for the command
         // property. Bindings then re-read the getter and get a fresh command whose CanExecute
         // reflects the new state.
         set
         {
            _isShreddingBegun = value;
            RaisePropertyChanged(() => IsShreddingBegun);
            RaisePropertyChanged(() => IsNoShreddingBegun);
            RaisePropertyChanged(() => SelectDiskToShreddingEntireSpaceCommand);
         }
      }

      public bool IsNoShreddingBegun
      {
         get { return !IsShreddingBegun; }
      }

      public ObservableCollection<ExtendedEntireDiskSpaceInfo> QueueDiskSpaceInfos
      {
         get
         {
            return _queueDiskSpaceInfos;
         }
         set
         {
            _queueDiskSpaceInfos = value;
            RaisePropertyChanged(() => QueueDiskSpaceInfos);
         }
      }

      /// <summary>
      /// Builds a new Settings from the current settings service on every read. DeleteAfterWipe is
      /// always true, and the buffer size product 3 * 1024 * 1024 * 4 is 12,582,912. BeginShredding
      /// reads it once for each operation.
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
                         UnlockFiles = _settingService.UnlockFiles,
                         FormatDiskAfterFullWipe = _settingService.FormatDiskAfterFullWipe
                      };
         }
      }

      /// <summary>
      /// Each read returns a new DelegateCommand. Rebinding after the IsShreddingBegun notification
      /// is what makes the enabled state change.
      /// </summary>
      public ICommand SelectDiskToShreddingEntireSpaceCommand
      {
         get
         {
            return new DelegateCommand<ExtendedEntireDiskSpaceInfo>(OnSelectDiskToShreddingEntireSpaceCommandExecuted, OnSelectDiskToShreddingEntireSpaceCommandCanExecuted);
         }
      }

      /// <summary>
      /// Any Began event sets the flag, including the one that wipe publishes itself. If the wipe
      /// that began comes from another source, this module's queue is emptied.
      /// </summary>
      private void OnShreddingEventExecuted(ShreddingEventArg arg)
      {
         if (arg.State == ShreddingState.Began)
         {
            IsShreddingBegun = true;

            if (arg.Source != ShreddingSource.EntireDiskSpace)
            {
               QueueDiskSpaceInfos.Clear();
            }
         }
      }

      /// <summary>
      /// Queues and marks each scanned disk on the dispatcher, then publishes a Start request.
      /// Through the aggregator, that request reaches OnShreddingRequestEventCompleted and its
      /// checks and confirmation. IsShreddingBegun is tested when the action is posted, not when it
      /// runs.
      /// </summary>
      private void OnDiskEntireAfterScanningEventExecuted(IEnumerable<DiskInfo> disks)
      {
         if (Application.Current != null)
         {
            if (!IsShreddingBegun)
            {
               Application.Current.Dispatcher.BeginInvoke(
                  new Action(
                     () =>
                     {
                        foreach (var i in disks)
                        {
                           this.CheckDisk(i);

                           // A fresh DiskInfo holding only the path is enough for the panel to
                           // find the drive and tick it.
                           this._eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().Publish(
                              new MarkDiskArg
                              {
                                 Disk = new DiskInfo
                                           {
                                              Path = i.Path
                                           },
                                 FireEvent = false,
                                 IsSelected = true
                              });
                        }

                        this._eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Start);

                     }));
            }
         }
      }

      /// <summary>
      /// Clears the flag first so that the selection handlers accept input again. The queue is then
      /// emptied and every row unmarked in the tree panel.
      /// </summary>
      private void OnStartNewSessionEventExecuted(bool res)
      {
         IsShreddingBegun = false;

         // The loop iterates over a ToArray copy because removing from the ObservableCollection
         // while enumerating it directly would throw.
         foreach (ExtendedEntireDiskSpaceInfo i in QueueDiskSpaceInfos.ToArray())
         {
            QueueDiskSpaceInfos.Remove(i);

            _eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg
                     {
                        Disk = i,
                        FireEvent = false,
                        IsSelected = false
            });
         }

         _disksSelected = 0;

         // Unhooking the old operation's handlers stops any late callbacks from touching rows of
         // the new session.
         if (_runningWipe != null)
         {
            _runningWipe.OnCompleted -= _runningWipe_OnCompleted;
            _runningWipe.OnProgress -= wipeProgress;
            _runningWipe.OnTrialCountUpdate -= _runningWipe_OnTrialCountUpdate;
         }

         _runningWipe = null;

         _log.Info("New shredding session started");
      }


      /// <summary>
      /// Posts CheckDisk to the dispatcher so the bound collection is changed on the UI thread.
      /// Nothing is queued once a wipe has begun.
      /// </summary>
      public void OnEntireSpaceDiskSelectionAddedEventCompleted(DiskInfo item)
      {
         if (Application.Current != null)
         {
            if (!IsShreddingBegun)
            {
               Application.Current.Dispatcher.BeginInvoke(
                  new Action(
                     () =>
                     {
                        this.CheckDisk(item);
                     }));
            }
         }
      }

      /// <summary>
      /// Unlike the other selection handlers, this one runs on the calling thread without a
      /// dispatcher post. Each given string is matched against the known disk paths, and the first
      /// match is queued and ticked in the tree panel. Strings that match no disk are skipped.
      /// </summary>
      public void OnDisksAddedEventCompleted(IEnumerable<string> disks)
      {
         if (Application.Current != null)
         {
            if (!IsShreddingBegun)
            {
               var list = _folderInfoService.GetDiskInfos();
               foreach (var disk in disks)
               {
                  // The match is a case-insensitive prefix test: for example, "e:" matches a disk
                  // whose Path is "E:\".
                  var di = list.FirstOrDefault((u) => u.Path.ToLower().StartsWith(disk.ToLower()));

                  if (di != null)
                  {
                     this.CheckDisk(di);


                     this._eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().Publish(
                        new MarkDiskArg
                        {
                           Disk = new DiskInfo
                           {
                              Path = di.Path
                           },
                           FireEvent = false,
                           IsSelected = true
                        });
                  }
               }
            }
         }
      }

      /// <summary>
      /// Rows are keyed on an exact Path match. A new row copies the disk's fields and starts
      /// ticked and ToShredding. An existing row, for example one that was unticked or marked
      /// Unmounted, is re-ticked and reset to ToShredding, so the queue never holds two rows for
      /// the same path.
      /// </summary>
      private void CheckDisk(DiskInfo item)
      {
         ExtendedEntireDiskSpaceInfo i = QueueDiskSpaceInfos.FirstOrDefault(
            (ExtendedEntireDiskSpaceInfo x) => x.Path == item.Path);

         if (i == null)
         {
            i = new ExtendedEntireDiskSpaceInfo
                {
                   Caption = item.Caption,
                   Path = item.Path,
                   Size = item.Size,
                   FullSize = item.FullSize,
                   Type = item.Type,
                   IsSelected = true,
                   State = Models.State.ToShredding
                };

            QueueDiskSpaceInfos.Add(i);
         }
         else
         {
            i.IsSelected = true;
            i.State = Models.State.ToShredding;
         }
      }

      

      /// <summary>
      /// On the dispatcher, removes the row whose Path equals the deleted disk's path. Nothing
      /// happens if no row matches or if a wipe has begun.
      /// </summary>
      public void OnEntireSpaceDiskSelectionDeletedEventCompleted(DiskInfo item)
      {
         if (Application.Current != null)
         {
            if (!IsShreddingBegun)
            {
               Application.Current.Dispatcher.BeginInvoke(
                  new Action(() =>
                  {
                     ExtendedEntireDiskSpaceInfo info = QueueDiskSpaceInfos.FirstOrDefault(
                        (ExtendedEntireDiskSpaceInfo i) => i.Path == item.Path);

                     if (info != null)
                     {
                        QueueDiskSpaceInfos.Remove(info);
                     }
                  }));
            }
         }
      }

      public void OnCurrentMethodChangedEventCompleted(WipeMethod method)
      {
         _method = method;
      }


      /// <summary>
      /// Start is honoured only when no operation is held and the active workspace is
      /// "EntireDiskShreddingModule". Its checks run in order: a method is set, at least one row is
      /// eligible, and the user answers Yes. Answering No does nothing. All other states act only
      /// while an operation is held, and a Start request at that point is ignored.
      /// </summary>
      public void OnShreddingRequestEventCompleted(ShreddingRequestState state)
      {
         if (_runningWipe == null)
         {
            if (state == ShreddingRequestState.Start && ViewManagerService.Instance.ActiveWorkspace == "EntireDiskShreddingModule")
            {
               if (_method == null)
               {
                  MessageBox.ShowModal(
                                     MessageBoxType.Warning,
                                     MessageButtons.OK,
                                     Resources.Start_Shredding,
                                     Resources.Shredding_Method_Missed_Message
                                     );

                  return;
               }
               else if (QueueDiskSpaceInfos.Count(u => u.IsSelected && u.State == Models.State.ToShredding) <= 0)
               {
                  MessageBox.ShowModal(
                                     MessageBoxType.Warning,
                                     MessageButtons.OK,
                                     Resources.Start_Shredding,
                                     Resources.Shredding_Item_Missed_Message
                                     );

                  return;
               }
               else if (MessageBox.ShowModal(
                                            MessageBoxType.Question,
                                            MessageButtons.YesNo,
                                            Resources.Start_Shredding,
                                            Resources.Start_Shredding_Message
                   ) == MessageBoxResult.Yes)
               {
                  BeginShredding();

                  return;
               }
               
            }
         }
         else if (_runningWipe != null)
         {
            // Stop and Terminate both call Stop and return. The outcome arrives later through
            // OnCompleted and ProcessResult.
            if (state == ShreddingRequestState.Stop)
            {
               _runningWipe.Stop();

               return;
            }
            else if (state == ShreddingRequestState.Terminate)
            {
               _runningWipe.Stop();

               return;
            }
            else if (state == ShreddingRequestState.Resume)
            {
               // The flag and the Resumed event are set here without waiting for the operation to
               // confirm.
               _runningWipe.Resume();
               _isShreddingPaused = false;

               _eventAggregator.GetEvent<ShreddingEvent>().Publish(
                  new ShreddingEventArg
                  {
                     Source = ShreddingSource.EntireDiskSpace,
                     State = ShreddingState.Resumed
                  });

               return;
            }
            else if (state == ShreddingRequestState.Pause)
            {
               _runningWipe.Pause();
               _isShreddingPaused = true;

               _eventAggregator.GetEvent<ShreddingEvent>().Publish(
                  new ShreddingEventArg
                  {
                     Source = ShreddingSource.EntireDiskSpace,
                     State = ShreddingState.Suspended
                  });

               return;
            }
            else if (state == ShreddingRequestState.PauseResume)
            {
               // The toggle relies on _isShreddingPaused, which the explicit Pause and Resume
               // branches above keep in step.
               if (!_isShreddingPaused)
               {
                  _runningWipe.Pause();
               }
               else
               {
                  _runningWipe.Resume();
               }

               // The state that is published is derived from the flag after it flips, so it always
               // names the state just entered.
               _isShreddingPaused = !_isShreddingPaused;

               _eventAggregator.GetEvent<ShreddingEvent>().Publish(
                  new ShreddingEventArg
                  {
                     Source = ShreddingSource.EntireDiskSpace,
                     State = _isShreddingPaused ? ShreddingState.Suspended : ShreddingState.Resumed
                  });

               return;
            }
         }
      }

      /// <summary>
      /// Ignores the parameter. Rows can be toggled only while no wipe has begun.
      /// </summary>
      private bool OnSelectDiskToShreddingEntireSpaceCommandCanExecuted(object dummy)
      {
         return !IsShreddingBegun;
      }

      /// <summary>
      /// Flips the row's tick and sets its state to match: unticked becomes None and ticked becomes
      /// ToShredding. This also revives a row that was Unmounted or Done. The row is then selected
      /// in the tree, and the same tick is mirrored to the disk tree panel.
      /// </summary>
      public void OnSelectDiskToShreddingEntireSpaceCommandExecuted(ExtendedEntireDiskSpaceInfo di)
      {
         di.IsSelected = !di.IsSelected;
         di.State = !di.IsSelected ? Models.State.None : Models.State.ToShredding;

         View.DriveInfosTreeView.SelectedItem = di;

         if (di.IsSelected)
         {
            this._eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().Publish(     
               new MarkDiskArg 
               { 
                  Disk = new DiskInfo
                  {
                     Path = di.Path
                  }, 
                  FireEvent = false, 
                  IsSelected = di.IsSelected 
               });
         }
         else
         {
            this._eventAggregator.GetEvent<MarkEntireDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg { Disk = new DiskInfo {Path = di.Path}, FireEvent = false, IsSelected = di.IsSelected });
         }
      }

      /// <summary>
      /// Drops any previous operation and builds the path list from the default ListCollectionView
      /// over the tree's ItemsSource. The queue therefore follows the view's current sort, not the
      /// insertion order of QueueDiskSpaceInfos, and progress reports rely on that order. The
      /// method throws if the default view is not a ListCollectionView.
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

         ListCollectionView viewInfos = CollectionViewSource.GetDefaultView(View.DriveInfosTreeView.ItemsSource) as ListCollectionView;
         if (viewInfos == null)
         {
            throw new Exception("Impossible have access to sorted view collection");
         }

         disksInQueue = new List<string>();

         for (int i = 0; i < viewInfos.Count; i++)
         {
            ExtendedEntireDiskSpaceInfo di = viewInfos.GetItemAt(i) as ExtendedEntireDiskSpaceInfo;
            // As in the start check, a drive unplugged or reconnected since it was ticked is no
            // longer ToShredding and is left out.
            if (di.IsSelected && di.State == Models.State.ToShredding)
            {
               disksInQueue.Add(di.Path);
            }
         }

         // The count is stored before the registration dialog. If the dialog returns false, the
         // method returns with nothing blocked and no operation started, and because _runningWipe
         // is null a later Start can try again.
         _disksSelected = disksInQueue.Count;

         var regForm = _container.Resolve<RegistrationForm>();

         if (!regForm.InitRegEntireDialog())
         {
            return;
         }

         // Each queued path is removed from automatic refreshing and blocked in the system
         // monitor. ProcessResult unblocks this same list when the run ends.
         foreach (string entireSpace in disksInQueue.ToArray())
         {
            _automaticRefresherService.UnSubscribeEntirelyDirectory(entireSpace);

            _blockerSystemMonitorService.AddBlockedDisk(entireSpace);
         }

         // disk shredding begins
         wipe(new EntireDiskWipeOperation(_method, wipeSettings, disksInQueue.ToArray()));
      }

      /// <summary>
      /// Does nothing if an operation is already held. BeginShredding clears _runningWipe just
      /// before calling this, so on that path the guard never triggers.
      /// </summary>
      private void wipe(
         EntireDiskWipeOperation operation)
      {
         if (_runningWipe != null)
         {
            return;
         }

         // Logs the settings that were actually built, plus WipeFolders, which is read from the
         // settings service and not from the operation.
         _log.Info(
            string.Format(
               "Shredding started. Settings a next: BufferSize-{0}, DeleteAfterWipe-{1}, RepeatCount-{2}, UnlockFiles-{3}, WipeNames-{4}, ZeroAfterWipe-{5}, WipeFolders-{6}",
               operation.ShredSetting.BufferSize,
               operation.ShredSetting.DeleteAfterWipe,
               operation.ShredSetting.RepeatCount,
               operation.ShredSetting.UnlockFiles,
               operation.ShredSetting.WipeNames,
               operation.ShredSetting.ZeroAfterWipe,
               _settingService.WipeFolders));


         // The summary uses disksInQueue and _method.Name, so both must be set before this runs.
         // BeginShredding and the Start checks guarantee that.
         this._currentOperationInfo = string.Format(
            "Disks selected: {0} ({1})\nDelete after wiping: {2}\nRepeat count: {3}\nUnlock files: {4}\nWipe folders: {5}\nWipe names: {6}\nZero after wipe: {7}\nMethod: {8}\n\nStarted at: {9}",
            disksInQueue.Count,
            String.Join(", ", disksInQueue),
            operation.ShredSetting.DeleteAfterWipe,
            operation.ShredSetting.RepeatCount,
            operation.ShredSetting.UnlockFiles,
            _settingService.WipeFolders,
            operation.ShredSetting.WipeNames,
            operation.ShredSetting.ZeroAfterWipe,
            _method.Name,
            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

         _overallProgress = 0;

         _runningWipe = operation;

         // The handlers are attached before RunWorkerAsync, so no callback from the operation is
         // missed.
         _runningWipe.OnCompleted += _runningWipe_OnCompleted;
         _runningWipe.OnProgress += wipeProgress;
         _runningWipe.OnTrialCountUpdate += _runningWipe_OnTrialCountUpdate;
         _runningWipe.RunWorkerAsync();

         // Publishing Began also reaches OnShreddingEventExecuted. Because the source is
         // EntireDiskSpace, that handler sets the flag without clearing this queue.
         _eventAggregator.GetEvent<ShreddingEvent>().Publish(
                  new ShreddingEventArg
                  {
                     State = ShreddingState.Began,
                     Source = ShreddingSource.EntireDiskSpace
                  });

         IsShreddingBegun = true;
         _isShreddingPaused = false;
      }

      /// <summary>
      /// Posts to the dispatcher because ProcessResult touches bound rows and shows a modal box.
      /// </summary>
      private void _runningWipe_OnCompleted(RunWorkerCompletedEventArgs e)
      {
         Application.Current.Dispatcher.BeginInvoke(
            new Action(
               () =>
               {
                  ProcessResult(e);
               }));
      }

      /// <summary>
      /// Unhooks the handlers, unblocks every queued path and logs. On success without
      /// cancellation, it publishes a final progress with an empty path and no estimate, capped at
      /// 100 (for example, 100.4 is published as 100). It always publishes Ended, then shows the
      /// summary or an error box.
      /// </summary>
      private void ProcessResult(
         RunWorkerCompletedEventArgs e)
      {
         _runningWipe.OnTrialCountUpdate -= _runningWipe_OnTrialCountUpdate;
         _runningWipe.OnProgress -= wipeProgress;
         _runningWipe.OnCompleted -= _runningWipe_OnCompleted;

         foreach (var s in this.disksInQueue)
         {
            this._blockerSystemMonitorService.RemoveBlockedDisk(s);
         }

         _log.Info(
            "Shredding completed");


         if (e.Error == null && !e.Cancelled)
         {
            this._eventAggregator.GetEvent<ChangedOverallProgressEntireDisksEvent>().Publish(
            new ChangedOverallProgressEventArgs(
               "",
               _overallProgress >= 100 ? 100 : _overallProgress,
               null,
               _disksSelected,
               _method.Name,
               false));
         }


         this._eventAggregator.GetEvent<ShreddingEvent>().Publish(
            new ShreddingEventArg
            {
               State = ShreddingState.Ended,
               Source = ShreddingSource.EntireDiskSpace
            });

         // Only Error is tested here, so a run cancelled through Stop still shows the summary with
         // its finish time.
         if (e.Error == null)
         {
            _currentOperationInfo += "\nFinished at: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            _log.Info("Action: Wipe entire disk(s)\n" + this._currentOperationInfo);

            MessageBox.ShowModal(
               MessageBoxType.Information,
               MessageButtons.OK,
               Resources.Shredding_completed + ": Entire disk(s)",
               _currentOperationInfo
               );
         }
         else
         {
            MessageBox.ShowModal(
               MessageBoxType.Warning,
               MessageButtons.OK,
               Resources.Notification,
               "Internal Error"
               );
         }
      }

      /// <summary>
      /// Each report is posted to the dispatcher, where the row is found, its progress and state
      /// are updated, and the overall progress is republished.
      /// </summary>
      private void wipeProgress(Progress progress)
      {
         // Progress is handled on the dispatcher, one report at a time in the order they came and
         // before the completion, and any exception is only logged so that it cannot reach the
         // dispatcher.
         Application.Current.Dispatcher.BeginInvoke(
            new Action(
            () =>
            {
               try
               {
                  // CurrentNumber indexes disksInQueue: for example, 0 selects the first path
                  // collected in view order. The row is then found by that path, and the report is
                  // dropped if no row matches.
                  ExtendedEntireDiskSpaceInfo info = QueueDiskSpaceInfos.Where((i) => i.Path == disksInQueue[progress.FileProgress.CurrentNumber]).FirstOrDefault();

                  if (info == null)
                  {
                     return;
                  }

	               info.Process = progress.FileProgress.CurrentProgress;
	               info.Step = progress.StepProgress.Step;
	               info.Steps = progress.StepProgress.Steps;

                  // A failure from the status code or from the report picks the row state.
                  // Not-supported file systems, unmounted aborts and interruptions each have their
                  // own state, and any other failure becomes Fail with the error message kept.
                  if (WipeStatusHelper.IsFailed(progress.FileProgress.StatusCode) || progress.IsFailed)
                  {
                     if (progress.FileProgress.StatusCode == WipeStatus.FileSystemNotSupported)
                     {
                        info.State = Models.State.FileSystemNotSupport;
                     }
                     else if (progress.FileProgress.StatusCode == WipeStatus.UnmountedAbortation)
                     {
                        info.State = Models.State.AbortedUnmounted;
                     }
                     else if (progress.FileProgress.StatusCode == WipeStatus.Interrupted)
                     {
                        info.State = Models.State.Stopped;
                     }
                     else
                     {
                        info.State = Models.State.Fail;
                        info.ErrorMessage = progress.FileProgress.ErrorMessage;
                     }
                  }
                  else
                  {
                     // A report with no failure marks the drive Done once its progress reaches
                     // 100. Below 100 the drive stays in the shredding state.
                     info.State = info.Process < 100 ? Models.State.Shredding : Models.State.Done;
                  }


                  // The overall percentage is stored for ProcessResult and republished with this
                  // row's path and the estimated time.
                  _overallProgress = progress.OverallProgress.CurrentProgress;
                  this._eventAggregator.GetEvent<ChangedOverallProgressEntireDisksEvent>().Publish(
                     new ChangedOverallProgressEventArgs(
                        info.Path,
                        progress.OverallProgress.CurrentProgress,
                        progress.OverallProgress.EstimatedTime,
                        _disksSelected,
                        _method.Name,
                        false));
               }
               catch (Exception ex)
               {
                  _log.Error(ex);
               }
            }));
      }

      /// <summary>
      /// Forwards each trial count from the operation, on the dispatcher, as trial license details.
      /// </summary>
      private void _runningWipe_OnTrialCountUpdate(int count)
      {
         Application.Current.Dispatcher.BeginInvoke(
            new Action(
               () =>
               {
                  this._eventAggregator.GetEvent<UpdateLicenseDetailsEvent>().Publish(
                     new LicenseDetails
                     {
                        TryCount = count,
                        State = LicenseState.Trial
                     });
               }));
      }

      /// <summary>
      /// Runs on the publishing thread. It finds the first queued row whose Path starts with the
      /// device name and returns if there is none.
      /// </summary>
      protected void OnPluggableDeviceStateChangedEventCompleted(PluggableDeviceStateChangedEventArg args)
      {
         ExtendedEntireDiskSpaceInfo info = QueueDiskSpaceInfos.Where((i) => i.Path.StartsWith(args.DeviceName)).FirstOrDefault();

         if (info == null)
         {
            return;
         }

         // Before a wipe starts, a removal marks the drive Unmounted, and any other device change
         // resets it to None. During a wipe, only the removal of an unfinished drive changes its
         // state.
         if (!IsShreddingBegun)
         {
            info.State = args.State == PluggableDeviceState.Detached ? Models.State.Unmounted : Models.State.None;
         }
         else
         {
            // A finished drive (Process 100) that is removed during a wipe keeps its Done state.
            if (args.State == PluggableDeviceState.Detached && info.Process < 100)
            {
               info.State = Models.State.Unmounted;
            }
         }
      }

      /// <summary>
      /// Throws ArgumentNullException for a null list. Otherwise it refreshes only the Size of
      /// queued rows whose Path matches exactly and leaves rows with no match unchanged.
      /// </summary>
      public void OnDiskEntireSpaceCollectionInitializedEventExecuted(IEnumerable<DiskInfo> list)
      {
         if (list == null)
         {
            throw new ArgumentNullException();
         }

         foreach (ExtendedEntireDiskSpaceInfo diskInfo in QueueDiskSpaceInfos)
         {
            DiskInfo di = list.FirstOrDefault(i => i.Path == diskInfo.Path);

            if (di != null)
            {
               diskInfo.Size = di.Size;
            }
         }
      }
   }
}
