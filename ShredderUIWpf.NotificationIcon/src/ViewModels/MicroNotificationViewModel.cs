/*
 * Backs the smallest progress popup by turning event aggregator messages about progress, shredding
 * state, new sessions and show/hide requests into bindable properties. Progress handlers clear the
 * new-session flag, and the show handler ignores requests while that flag is set. As a result, the
 * popup can only open once some progress has arrived since construction or the last
 * StartNewSessionEvent. Every property setter raises PropertyChanged, even when the value is
 * unchanged.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using System;

namespace ShredderUIWpf.NotificationIcon.ViewModels
{
	public class MicroNotificationViewModel : NotificationObject
	{	   
	    private IEventAggregator _eventAggregator;

        public bool _isOpen;
        public double _horizontalOffset;
        public double _verticalOffset;
        
        public double _progress;
	    private string _operation;
	    /// <summary>
	    /// True from construction until the first progress event of any kind.
	    /// </summary>
	    private bool _newSession = true;

	    /// <summary>
	    /// Subscriptions are made here, so messages published before Unity creates the instance are
	    /// not seen.
	    /// </summary>
	    public MicroNotificationViewModel(IEventAggregator eventAggregator)
        {
		    _eventAggregator = eventAggregator;     
            
            _eventAggregator.GetEvent<ShowMicroNotificationPanel>().Subscribe(OnShowMicroNotificationPanelExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Subscribe(OnChangedOverallProgressEventExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressFreeDisksEvent>().Subscribe(OnChangedOverallProgressFreeDisksEventExecuted);
            _eventAggregator.GetEvent<ChangedOverallProgressScanningEvent>().Subscribe(OnChangedOverallProgressScanningEventExecuted);            
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);         
        }

        /// <summary>
        /// Resets the panel for a new run: progress goes back to 0, the popup closes and show
        /// requests are suppressed again. The bool argument is not read.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool res)
        {
            Progress = 0;
            IsOpen = false;
            _newSession = true;
        }
		
		/// <summary>
		/// File and free-disk shredding share one label. Any state other than Began clears the
		/// text, including a pause.
		/// </summary>
		public void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
	        Boolean running = (arg.State == ShreddingState.Began);

            if (running)
            {
	            // FilesAndFolders and FreeDiskSpace give the same text, RecoverScan shows
	            // Scanning..., and any other source clears it.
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
				Operation = "";
			}
		}

        /// <summary>
        /// Scanning progress arrives as a plain double, so it is always applied, unlike the
        /// nullable values in the other two handlers.
        /// </summary>
        public void OnChangedOverallProgressScanningEventExecuted(double progress)
        {
            _newSession = false;
            Progress = progress;         
        }

        public void OnChangedOverallProgressFreeDisksEventExecuted(ChangedOverallProgressEventArgs progress)
        {
            _newSession = false;

            // A null Progress leaves the previous value in place, but the session still counts as
            // started.
            if (progress.Progress.HasValue)
            {
                Progress = progress.Progress.Value;
            }         
        }

        public void OnChangedOverallProgressEventExecuted(ChangedOverallProgressEventArgs progress)
        {
            _newSession = false;

            if (progress.Progress.HasValue)
            {
                Progress = progress.Progress.Value;
            }         
        }

		public void OnShowMicroNotificationPanelExecuted(ShowNotifyArgs arg)
        {
            if (_newSession)
            {
                return;
            }

            // The condition is true only when IsOpen differs from arg.IsShown, so the setter and
            // its change notification run only on a real change.
            if (IsOpen && !arg.IsShown || !IsOpen && arg.IsShown)
            {
                IsOpen = arg.IsShown;
            }

            // Offsets are recomputed on every accepted request, even when the open state did not
            // change. For an icon at (1800, 1000) the popup goes to (1650, 940).
            HorizontalOffset = arg.HorizontalOffset - 150;
            VerticalOffset = arg.VerticalOffset - 60;
        }
	   

		public string Operation
		{
			get { return _operation; }
			set { _operation = value;
				RaisePropertyChanged(() => Operation);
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
        /// Set by the progress handlers without clamping or scaling, and reset to 0 on a new
        /// session.
        /// </summary>
        public double Progress
	    {
		    get { return _progress; }
		    set { _progress = value;
                RaisePropertyChanged(() => Progress);
		    }
	    }

    }

}
