/*
 * Backs the larger progress popup, which shows progress, estimated time and operation text and
 * offers pause, cancel and close commands. It keeps the same new-session gate as the micro panel:
 * progress events open the gate, StartNewSessionEvent closes it, and show requests are ignored
 * while it is closed. Shredding-state messages drive IsShredding, the pause label, the operation
 * text and HideUnavailableItems. The pause and cancel commands change none of that themselves;
 * they publish requests on ShreddingRequestEvent and rely on the state message that comes back.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Args;
using System;

namespace ShredderUIWpf.NotificationIcon.ViewModels
{
	public class MiniNotificationIconViewModel : NotificationObject
    {
        private bool _isOpen;
        private double _horizontalOffset;
        private double _verticalOffset;
        private ICommand _closeCommand;
        
	    private IEventAggregator _eventAggregator;

        private double _progress;
		private TimeSpan? _estimatedTime;
	    private bool _isShredding;
        /// <summary>
        /// Set to true when a RecoverScan run begins or resumes, and to false for any other source.
        /// </summary>
        private bool _hideUnavailableItems;
        
            
	    private ICommand _pauseResumeCommand;
	    private ICommand _cancelCommand;
        /// <summary>
        /// Initial label. It changes when a run begins or a Suspended or Resumed state arrives.
        /// </summary>
        private string _pauseLabel="Pause";
	    private string _operation;
	    /// <summary>
	    /// True until the first progress event after construction or after StartNewSessionEvent.
	    /// </summary>
	    private bool _newSession = true;

        /// <summary>
        /// Subscribes to six events: ShowMiniNotificationPanel positions and toggles the popup, and
        /// the rest update state.
        /// </summary>
        public MiniNotificationIconViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
			
			_eventAggregator.GetEvent<ShowMiniNotificationPanel>().Subscribe(OnShowMiniNotificationPanelExecuted);

            _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Subscribe(OnChangedOverallProgressEventExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressFreeDisksEvent>().Subscribe(OnChangedOverallProgressFreeDisksEventExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressScanningEvent>().Subscribe(OnChangedOverallProgressScanningEventExecuted);

            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);   
        }

        /// <summary>
        /// Closes the popup and zeroes progress, while EstimatedTime, the label and the operation
        /// text keep their last values. The bool argument is not read.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool res)
        {
            IsOpen = false;
            Progress = 0;
            _newSession = true;
        }

        public void OnChangedOverallProgressEventExecuted(ChangedOverallProgressEventArgs progress)
        {
            _newSession = false;

            if (progress.Progress.HasValue)
            {
                Progress = progress.Progress.Value;
            }            
			// EstimatedTime is assigned even when null, so a message without an estimate clears
			// the shown time, whereas a missing Progress keeps the old value. For example, a
			// message with Progress null and EstimatedTime of 2 minutes leaves Progress at, say,
			// 40 and shows 2 minutes.
			EstimatedTime = progress.EstimatedTime;
        }

       /// <summary>
       /// Scanning messages carry no estimate, so EstimatedTime keeps whatever the last files or
       /// free-disk message set.
       /// </summary>
       public void OnChangedOverallProgressScanningEventExecuted(double progress)
        {
            _newSession = false;
            Progress = progress;
        }

       public void OnChangedOverallProgressFreeDisksEventExecuted(ChangedOverallProgressEventArgs progress)
       {
           _newSession = false;

           if (progress.Progress.HasValue)
           {
               Progress = progress.Progress.Value;
           }
           
           EstimatedTime = progress.EstimatedTime;
       }

        public void OnShowMiniNotificationPanelExecuted(ShowNotifyArgs arg)
        {
            if (_newSession)
            {
                return;
            }

            // Runs the setter only when the requested state differs from IsOpen.
            if (IsOpen && !arg.IsShown || !IsOpen && arg.IsShown)
            {
                IsOpen = arg.IsShown;
            }

            // For an icon at (1800, 1000) the popup goes to (1650, 916), a larger vertical shift
            // than the micro panel uses.
            HorizontalOffset = arg.HorizontalOffset - 150;
            VerticalOffset = arg.VerticalOffset - 84;
        }

        /// <summary>
        /// Each state touches only its own property. Began and Ended drive IsShredding, while
        /// Began, Suspended and Resumed drive the label, so a pause keeps the buttons enabled.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            // Example: Began sets IsShredding to true and the label to Pause. Suspended then sets
            // the label to Resume and clears Operation but leaves IsShredding true. Ended sets
            // IsShredding to false and leaves the label at Resume.
            if (arg.State == ShreddingState.Began || arg.State == ShreddingState.Ended)
            {               
				IsShredding = arg.State == ShreddingState.Began;
            }
			
            if (arg.State == ShreddingState.Began || arg.State == ShreddingState.Suspended || arg.State == ShreddingState.Resumed)
            {               
				PauseLabel = arg.State == ShreddingState.Suspended ? "Resume" : "Pause";
            }
       
            if (arg.State == ShreddingState.Began || arg.State == ShreddingState.Resumed)
            {     
				// Updated when a run starts or resumes. It keeps its value after finishing.
				HideUnavailableItems = arg.Source == ShreddingSource.RecoverScan;
	            // Same mapping as the micro panel: both shredding sources show Shredding...,
	            // RecoverScan shows Scanning..., and anything else clears the text.
	            switch(arg.Source)
				{
		            case ShreddingSource.FilesAndFolders:
				        Operation = "Shredding...";
					    break;
				    case ShreddingSource.FreeDiskSpace:
				        Operation = "Shredding...";
					    break;
				    case ShreddingSource.RecoverScan:
				        Operation = "Scanning...";
					    break;
				    default:
					    Operation= "";
					    break;
			    }
            }
            else
			{
				// Suspended and Ended clear the operation text.
				Operation= "";
			}
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }

		public bool HideUnavailableItems
        {
            get { return _hideUnavailableItems; }
            set
            {
                _hideUnavailableItems = value;
                RaisePropertyChanged(() => HideUnavailableItems);
            }
        }
		
       public string PauseLabel
        {
            get { return _pauseLabel; }
            set
            {
                _pauseLabel = value;
                RaisePropertyChanged(() => PauseLabel);
            }
        }
		
       public bool IsShredding
        {
            get { return _isShredding; }
            set
            {
                _isShredding = value;
                RaisePropertyChanged(() => IsShredding);
            }
        }

        public double HorizontalOffset
        {
            get { return _horizontalOffset; }
            set
            {
                _horizontalOffset = value;
                RaisePropertyChanged(() => HorizontalOffset);
            }
        }

        public double VerticalOffset
        {
            get { return _verticalOffset; }
            set
            {
                _verticalOffset = value;
                RaisePropertyChanged(() => VerticalOffset);
            }
        }
		
        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseResumeCommand == null)
                    _pauseResumeCommand = new DelegateCommand(OnPauseResumeCommandExecuted);

                return _pauseResumeCommand;
            }
        }

        /// <summary>
        /// This view model does not track whether the run is paused. It sends PauseResume, and the label
        /// follows the Suspended or Resumed state that comes back.
        /// </summary>
        public void OnPauseResumeCommandExecuted()
        {          
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.PauseResume);  
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(OnCancelCommandExecuted);

                return _cancelCommand;
            }
        }

        /// <summary>
        /// Only requests cancellation. IsShredding and the buttons change when an Ended state
        /// arrives.
        /// </summary>
        public void OnCancelCommandExecuted()
        {
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Stop);  
        }
        

        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand(OnCloseCommandExecuted);

                return _closeCommand;
            }
        }

        /// <summary>
        /// Unlike StartNewSessionEvent, closing does not reset the session gate, so the next show
        /// request can reopen the popup.
        /// </summary>
        public void OnCloseCommandExecuted()
        {     
            IsOpen = false;
            _eventAggregator.GetEvent<MiniNotificationClosedEvent>().Publish(true);
        }

        /// <summary>
        /// Changed only by the progress handlers, and reset to 0 on a new session.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }
        

       /// <summary>
       /// Null means the last files or free-disk message carried no estimate.
       /// </summary>
       public TimeSpan? EstimatedTime
       {
           get { return _estimatedTime; }
           set { _estimatedTime = value;
           RaisePropertyChanged(() => EstimatedTime);
           }
       }


	   
       /// <summary>
       /// Stays null until the first shredding-state message arrives.
       /// </summary>
       public string Operation
       {
           get { return _operation; }
           set {  _operation = value;
           RaisePropertyChanged(() => Operation);
           }
       }

    }

}
