/*
 * Holds the statistics panel's figures and run state, and talks to the rest of the program only
 * through Prism's event aggregator. Commands bound in the view publish request events to scan,
 * shred, run again, pause or stop, and the results come back as events this class subscribes to in
 * its constructor. Progress events overwrite the figures, shredding events set
 * IsShreddingInProgress, ShreddingProgressState and State, and view-change events re-derive State
 * for the current main window view. State moves among the StatisticsViewState values: ResetState
 * and RefreshInitialState bring it back to a ready state, and OnShreddingEventExecuted moves it to
 * Shredding, Scanning or ReadyToRecover.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.StatisticsModule.Framework;

namespace ShredderUIWpf.StatisticsModule.ViewModels
{
    public class StatisticsViewModel : NotificationObject
    {
		/// <summary>
		/// The logger
		/// </summary>
		private readonly ILog _log = LogManager.GetLogger(typeof(StatisticsViewModel));

		/// <summary>
		/// The _is shredding in progress.
		/// </summary>
		private bool? _isShreddingInProgress;

        /// <summary>
        /// Every command publishes through this aggregator, and every handler below is subscribed
        /// on it, so it is the class's only link to the other modules.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Command fields start null and are filled on the first read of their property.
        /// </summary>
        private ICommand _startShreddingCommand;
        private TimeSpan? _estimateTime;
        private double _overallProgress;
        private int? _foldersSelected;
        private int? _filesSelected;
        private int? _disksSelected;
        private string _shreddingMethod;
        private string _currentShredding;
        private bool _isNeedReRun;
        private StatisticsViewState _state;
        /// <summary>
        /// Kept so that a new session can re-derive State for the view that is showing, without
        /// waiting for another view-change event.
        /// </summary>
        private MainWindowViews _lastView;
        private ICommand _startScanningCommand;
        private ICommand _stopScanningCommand;
        private ShreddingState _shreddingProgressState;
        private ICommand _shreddingDisksCommand;
        private ICommand _resumePauseShreddingCommand;
        private ICommand _cancelShreddingCommand;
        private double _scanningProgress;

        /// <summary>
        /// Subscribe is called with no thread option, so in Prism each handler runs on the thread
        /// that publishes the event, which need not be the UI thread.
        /// </summary>
        public StatisticsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Null means no run has begun since construction or the last new session; the view
            // shows its start layout for null.
            IsShreddingInProgress = null;

            _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Subscribe(OnChangedOverallProgressEventFilesExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressFreeDisksEvent>().Subscribe(OnChangedOverallProgressEventFreeDisksExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressEntireDisksEvent>().Subscribe(OnChangedOverallProgressEventEntireDisksExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressScanningEvent>().Subscribe(OnChangedOverallProgressScanningExecuted);

            _eventAggregator.GetEvent<ChangedStatisticsViewEvent>().Subscribe(OnChangedStatisticsViewEventExecuted);
            // This class also publishes this event itself, when the start command gets the flag
            // "2", so that path resets the panel through its own handler.
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Subscribe(OnChangedCurrentMainWindowViewEventCompleted);

            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
        }

        public ICommand StartScanningCommand
        {
            // The command is built once on the first read, and later reads return the same
            // instance.
            get { return _startScanningCommand ?? (_startScanningCommand = new DelegateCommand(OnStartScanningCommandExecuted)); }
        }

        /// <summary>
        /// State is not changed here; it moves to Scanning only when a Began shredding event with
        /// source RecoverScan comes back.
        /// </summary>
        public void OnStartScanningCommandExecuted()
        {
            _eventAggregator.GetEvent<ScanningRequestEvent>().Publish(ScanningRequestState.Start);
        }

        public ICommand StopScanningCommand
        {
            get { return _stopScanningCommand ?? (_stopScanningCommand = new DelegateCommand(OnStopScanningCommandExecuted));}
        }

        public void OnStopScanningCommandExecuted()
        {
			// Stopping a scan publishes two requests: first a shredding Terminate, then a scanning
			// Stop.
			_eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Terminate);
            _eventAggregator.GetEvent<ScanningRequestEvent>().Publish(ScanningRequestState.Stop);
        }

        public void OnChangedCurrentMainWindowViewEventCompleted(MainWindowViews view)
        {
            RefreshInitialState(view);
        }

        /// <summary>
        /// Only the idle states None, ReadyToShredding and ReadyToScanning are re-derived from the
        /// view; a busy or ended state is kept. Example: State is Scanning and the view changes to
        /// Folder, so State stays Scanning while _lastView becomes Folder.
        /// </summary>
        private void RefreshInitialState(MainWindowViews view)
        {
            if(State == StatisticsViewState.ReadyToShredding || State == StatisticsViewState.None || State == StatisticsViewState.ReadyToScanning)
            {
                // The FreeDiskSpace, EntireDiskSpace and Folder views all map to ReadyToShredding,
                // Undeleter maps to ReadyToScanning, and any other view maps to None.
                if (view == MainWindowViews.FreeDiskSpace)
                    State = StatisticsViewState.ReadyToShredding;
                else if(view == MainWindowViews.EntireDiskSpace)
                    State = StatisticsViewState.ReadyToShredding;
                else if(view == MainWindowViews.Folder)
                    State = StatisticsViewState.ReadyToShredding;
                else if(view == MainWindowViews.Undeleter)
                    State = StatisticsViewState.ReadyToScanning;
                else
                    State = StatisticsViewState.None;
            }
            // Recorded even when State was busy and left alone, so the next new session uses the
            // latest view.
            _lastView = view;
        }


        /// <summary>
        /// Clears every figure back to its empty value. ResetState must run before
        /// RefreshInitialState, because the refresh only acts on idle states. Example: State is
        /// Shredding and the last view is Undeleter. ResetState gives ReadyToShredding,
        /// then the refresh gives ReadyToScanning.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool res)
        {
			IsShreddingInProgress = null;
			OverallProgress = 0;
			EstimateTime = null;
			DisksSelected = null;
			FoldersSelected = null;
			FilesSelected = null;
			ShreddingMethod = null;
			CurrentShredding = null;
			IsNeedReRun = false;
			ScanningProgress = 0;
			ResetState();
            RefreshInitialState(_lastView);
        }

        /// <summary>
        /// Maps busy and finished states back to their ready state: Shredding and ShreddingEnded go
        /// to ReadyToShredding, while Scanning and ReadyToRecover go to ReadyToScanning. None, the
        /// two ready states, Recovering and RecoveringEnded are left as they are.
        /// </summary>
        private void ResetState()
        {
            switch (State)
            {
                case StatisticsViewState.None:
                    break;
                case StatisticsViewState.ReadyToShredding:
                    break;
                case StatisticsViewState.Shredding:
                    State = StatisticsViewState.ReadyToShredding;
                    break;
                case StatisticsViewState.ShreddingEnded:
                    State = StatisticsViewState.ReadyToShredding;
                    break;
                case StatisticsViewState.ReadyToScanning:
                    break;
                case StatisticsViewState.Scanning:
                    State = StatisticsViewState.ReadyToScanning;
                    break;
                case StatisticsViewState.ReadyToRecover:
                    State = StatisticsViewState.ReadyToScanning;
                    break;
                case StatisticsViewState.Recovering:
                    break;
                case StatisticsViewState.RecoveringEnded:
                    break;
            }
        }

        /// <summary>
        /// Only Began and Ended change IsShreddingInProgress and State; any other ShreddingState
        /// only reaches ShreddingProgressState at the end.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            // A Began event from a RecoverScan source puts the panel into Scanning, not
            // Shredding.
            if (arg.State == ShreddingState.Began)
            {
	            // In this branch the comparison is true, so the view leaves its start layout.
	            IsShreddingInProgress = (arg.State == ShreddingState.Began);
	            // A run that begins has nothing to run again until its progress says so.
	            _eventAggregator.GetEvent<ChangedStatisticsViewEvent>().Publish(new ChangedStatisticsViewEventArgs { HasVisibleRunAgain = false });

	            // A source not listed here leaves State as it was.
	            switch (arg.Source)
                {
	                case ShreddingSource.FilesAndFolders:
		                State = StatisticsViewState.Shredding;
		                break;
	                case ShreddingSource.FreeDiskSpace:
		                State = StatisticsViewState.Shredding;
		                break;
	                case ShreddingSource.EntireDiskSpace:
		                State = StatisticsViewState.Shredding;
		                break;
	                case ShreddingSource.RecoverScan:
		                State = StatisticsViewState.Scanning;
		                break;
	                default:
		                break;
	                }
            }

            // In this branch the comparison gives false, not null, so the view keeps its progress
            // layout after a run ends. Only a RecoverScan source changes State here, to
            // ReadyToRecover; for the shredding sources State stays Shredding.
            if (arg.State == ShreddingState.Ended)
            {
	            IsShreddingInProgress = (arg.State == ShreddingState.Began);

                if (arg.Source == ShreddingSource.RecoverScan)
                {
                    State = StatisticsViewState.ReadyToRecover;
                }
            }

            // Set after the checks above, so listeners see the new State and IsShreddingInProgress
            // before this property changes.
            ShreddingProgressState = arg.State;
        }

        public ShreddingState ShreddingProgressState
        {
            get { return _shreddingProgressState; }
            set { _shreddingProgressState = value;
                RaisePropertyChanged(() => ShreddingProgressState);
            }
        }

        /// <summary>
        /// Three values: null before any run, true after Began and false after Ended. The view
        /// watches this property by its name string, so renaming it breaks that handler.
        /// </summary>
        public bool? IsShreddingInProgress
        {
            get { return _isShreddingInProgress; }
            set { _isShreddingInProgress = value;
                RaisePropertyChanged(() => IsShreddingInProgress);}
        }

        public ICommand StartShreddingCommand
        {
            // The string parameter comes from the binding's CommandParameter.
            get{ return _startShreddingCommand ?? (_startShreddingCommand = new DelegateCommand<string>(OnStartShreddingCommandExecuted));}
        }

        public ICommand ShreddingDisksCommand
        {
            get { return _shreddingDisksCommand ?? (_shreddingDisksCommand = new DelegateCommand(OnShreddingDisksCommandExecuted)); }
        }


        /// <summary>
        /// Publishes true to ask for the free-disk shredding step that follows a scan; this panel's
        /// state is not changed here.
        /// </summary>
        public void OnShreddingDisksCommandExecuted()
        {
            _eventAggregator.GetEvent<DiskFreeAfterScanningPrepareEvent>().Publish(true);
        }

        /// <summary>
        /// The flag picks the action: "2" starts a new session and sends no shredding request, "1"
        /// sends ReRun, and any other value, null included, sends Start. Example: flag "1"
        /// publishes ShreddingRequestState.ReRun.
        /// </summary>
        public void OnStartShreddingCommandExecuted(string flag)
	    {
			 if(flag == "2")
			 {
				 _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
				 return;
			 }

			_eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(flag == "1" ? ShreddingRequestState.ReRun : ShreddingRequestState.Start);
	    }


        public ICommand ResumePauseShreddingCommand
        {
            get { return _resumePauseShreddingCommand ?? (_resumePauseShreddingCommand = new DelegateCommand(OnResumePauseShreddingCommandExecuted)); }
        }

        /// <summary>
        /// Pause and resume share this one request. The same PauseResume value is sent either way, and
        /// the receiver does the toggling.
        /// </summary>
        public void OnResumePauseShreddingCommandExecuted()
        {
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.PauseResume);
        }

        public ICommand CancelShreddingCommand
        {
            get { return _cancelShreddingCommand ?? (_cancelShreddingCommand = new DelegateCommand(OnCancelShreddingCommandExecuted)); }
        }

        /// <summary>
        /// Publishes Stop only, while the stop-scanning command sends Terminate and then a scanning
        /// Stop.
        /// </summary>
        public void OnCancelShreddingCommandExecuted()
        {
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Stop);
        }


		/// <summary>
		/// Logs the incoming values first, then copies them over. A null Progress keeps the last
		/// OverallProgress, but the other nullable figures are overwritten even when null, so a
		/// partial update blanks them.
		/// </summary>
		public void OnChangedOverallProgressEventFilesExecuted(ChangedOverallProgressEventArgs changedProgress)
		{
			_log.InfoFormat("StatisticsViewModel.OnChangedOverallProgressEventFilesExecuted - EstimateTime: {0}, OverallProgress: {1}, DisksSelected: {2}, FoldersSelected: {3}, FilesSelected: {4}, ShreddingMethod: {5}, CurrentShredding: {6}, IsNeedReRun: {7}",
				changedProgress.EstimatedTime, changedProgress.Progress, changedProgress.DisksSelected, changedProgress.FoldersSelected, changedProgress.FilesSelected, changedProgress.MethodName, changedProgress.CurrentFile, changedProgress.IsNeedReRun);
			EstimateTime = changedProgress.EstimatedTime;
			if (changedProgress.Progress != null)
				OverallProgress = (double)changedProgress.Progress;
			DisksSelected = changedProgress.DisksSelected;
			FoldersSelected = changedProgress.FoldersSelected;
			FilesSelected = changedProgress.FilesSelected;
			ShreddingMethod = changedProgress.MethodName;
			CurrentShredding = changedProgress.CurrentFile;
			IsNeedReRun = changedProgress.IsNeedReRun;
		}


		/// <summary>
		/// Same copying as the files handler, for free-disk-space progress, with the same handling
		/// of a null Progress.
		/// </summary>
		public void OnChangedOverallProgressEventFreeDisksExecuted(ChangedOverallProgressEventArgs changedProgress)
		{
			_log.InfoFormat("StatisticsViewModel.OnChangedOverallProgressEventFreeDisksExecuted - EstimateTime: {0}, OverallProgress: {1}, DisksSelected: {2}, FoldersSelected: {3}, FilesSelected: {4}, ShreddingMethod: {5}, CurrentShredding: {6}, IsNeedReRun: {7}",
				changedProgress.EstimatedTime, changedProgress.Progress, changedProgress.DisksSelected, changedProgress.FoldersSelected, changedProgress.FilesSelected, changedProgress.MethodName, changedProgress.CurrentFile, changedProgress.IsNeedReRun);
			EstimateTime = changedProgress.EstimatedTime;
			if (changedProgress.Progress != null)
				OverallProgress = (double)changedProgress.Progress;
			DisksSelected = changedProgress.DisksSelected;
			FoldersSelected = changedProgress.FoldersSelected;
			FilesSelected = changedProgress.FilesSelected;
			ShreddingMethod = changedProgress.MethodName;
			CurrentShredding = changedProgress.CurrentFile;
			IsNeedReRun = changedProgress.IsNeedReRun;
		}

		/// <summary>
		/// Same copying as the two handlers above, for entire-disk progress, but nothing is logged.
		/// </summary>
		public void OnChangedOverallProgressEventEntireDisksExecuted(ChangedOverallProgressEventArgs changedProgress)
        {
            EstimateTime = changedProgress.EstimatedTime;
            if(changedProgress.Progress != null)
                OverallProgress = (double)changedProgress.Progress;
            DisksSelected = changedProgress.DisksSelected;
            FoldersSelected = changedProgress.FoldersSelected;
            FilesSelected = changedProgress.FilesSelected;
            ShreddingMethod = changedProgress.MethodName;
            CurrentShredding = changedProgress.CurrentFile;
            IsNeedReRun = changedProgress.IsNeedReRun;
        }

	    /// <summary>
	    /// Scanning progress has its own property, so a scan never moves OverallProgress.
	    /// </summary>
	    public void OnChangedOverallProgressScanningExecuted(double progress)
        {
			_log.InfoFormat("StatisticsViewModel.OnChangedOverallProgressEventScanningExecuted - OverallProgress: {0}",
				progress);

			ScanningProgress = progress;
        }


        /// <summary>
        /// A null HasVisibleRunAgain leaves IsNeedReRun unchanged. Example: a Began shredding event
        /// publishes false, and this handler sets IsNeedReRun to false.
        /// </summary>
        public void OnChangedStatisticsViewEventExecuted(ChangedStatisticsViewEventArgs state)
        {
            if (state.HasVisibleRunAgain != null)
                IsNeedReRun = (bool)state.HasVisibleRunAgain;
        }

        /// <summary>
        /// Each setter here raises PropertyChanged on every assignment, even when the value is the
        /// same; the lambda form lets the compiler check the property name.
        /// </summary>
        public double ScanningProgress
        {
            get { return _scanningProgress; }
            set { _scanningProgress = value; RaisePropertyChanged(() => ScanningProgress); }
        }

        public int? DisksSelected
        {
            get { return _disksSelected; }
            set { _disksSelected = value; RaisePropertyChanged(() => DisksSelected); }
        }

        public int? FoldersSelected
        {
            get { return _foldersSelected; }
            set { _foldersSelected = value; RaisePropertyChanged(() => FoldersSelected); }
        }

        public int? FilesSelected
        {
            get { return _filesSelected; }
            set { _filesSelected = value; RaisePropertyChanged(() => FilesSelected); }
        }

        public string ShreddingMethod
        {
            get { return _shreddingMethod; }
            set { _shreddingMethod = value; RaisePropertyChanged(() => ShreddingMethod); }
        }

        public string CurrentShredding
        {
            get { return _currentShredding; }
            set { _currentShredding = value; RaisePropertyChanged(() => CurrentShredding); }
        }

        public TimeSpan? EstimateTime
        {
            get { return _estimateTime; }
            set { _estimateTime = value; RaisePropertyChanged(() => EstimateTime); }
        }

        public double OverallProgress
        {
            get { return _overallProgress; }
            set { _overallProgress = value; RaisePropertyChanged(() => OverallProgress); }
        }

        /// <summary>
        /// Written by the progress handlers, by the statistics-view event and, as false, by a new
        /// session; the last write wins.
        /// </summary>
        public bool IsNeedReRun
        {
            get { return _isNeedReRun; }
            set
            {
                _isNeedReRun = value;
                RaisePropertyChanged(() => IsNeedReRun);
            }
        }

        /// <summary>
        /// Changed by RefreshInitialState, ResetState and OnShreddingEventExecuted, and nowhere
        /// else in this class.
        /// </summary>
        public StatisticsViewState State
        {
            get { return _state; }
            set { _state = value; RaisePropertyChanged(() => State); }
        }
    }
}
