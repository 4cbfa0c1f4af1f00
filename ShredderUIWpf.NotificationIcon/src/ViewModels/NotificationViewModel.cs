/*
 * Backs the result popup that shows a title and a message: ShowNotification fills both texts and
 * opens it, and HideNotification closes it. Three commands close it. Two of them also publish an
 * attention event with true for other listeners to act on, while the plain close only hides. The
 * popup position is set once at construction from the primary screen size.
 */
using ShredderUIWpf.Common.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;

namespace ShredderUIWpf.NotificationIcon.ViewModels
{
	public class NotificationViewModel : NotificationObject
    {
	    private IEventAggregator _eventAggregator;

        public bool _isOpen;
        public double _horizontalOffset;
        public double _verticalOffset;
        private ICommand _closeCommand;
        private ICommand _smartCloseCommand;
        private ICommand _showResultsCommand;
        private string _title;
        private string _message;

        /// <summary>
        /// Nothing in this class recomputes the position after construction.
        /// </summary>
        public NotificationViewModel(IEventAggregator eventAggregator)
        {
           _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<ShowNotification>().Subscribe(OnShowNotificationExecuted);
            _eventAggregator.GetEvent<HideNotification>().Subscribe(OnHideNotificationExecuted);

            // Example: on a 1920×1080 primary screen the popup is placed at (1815, 890).
            HorizontalOffset = SystemParameters.PrimaryScreenWidth - 105;
            VerticalOffset = SystemParameters.PrimaryScreenHeight - 190;
        }

        /// <summary>
        /// Title and Message are set before IsOpen, so the popup opens with the new texts already
        /// bound. A second show while the popup is open just replaces them.
        /// </summary>
        void OnShowNotificationExecuted(NotifyArgs obj)
        {
            Title = obj.Title;
            Message = obj.Message;

            IsOpen = true;
        }

        /// <summary>
        /// The bool argument is not read.
        /// </summary>
        void OnHideNotificationExecuted(bool arg)
        {
            IsOpen = false;
        }

        /// <summary>
        /// Commands are created on first access and reused afterwards.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand(OnCloseCommandExecuted);

                return _closeCommand;
            }
        }

        public ICommand SmartCloseCommand
        {
            get
            {
                if (_smartCloseCommand == null)
                    _smartCloseCommand = new DelegateCommand(OnSmartCloseCommandExecuted);

                return _smartCloseCommand;
            }
        }
                
        public ICommand ShowResultsCommand
        {
            get
            {
                if (_showResultsCommand == null)
                    _showResultsCommand = new DelegateCommand(OnShowResultsCommandExecuted);

                return _showResultsCommand;
            }
        }

        /// <summary>
        /// Invoked from the ShredDeletedFiles click in NotificationView; it closes the popup and
        /// publishes AttentionNotifyPopupShredResultsEvent with true.
        /// </summary>
        public void OnSmartCloseCommandExecuted()
        {
            IsOpen = false;
            _eventAggregator.GetEvent<AttentionNotifyPopupShredResultsEvent>().Publish(true);
        }

        /// <summary>
        /// Closes the popup first, then publishes AttentionNotifyPopupShowResultsEvent with true
        /// for whatever listens for it.
        /// </summary>
        public void OnShowResultsCommandExecuted()
        {
            IsOpen = false;
            _eventAggregator.GetEvent<AttentionNotifyPopupShowResultsEvent>().Publish(true);
        }

        /// <summary>
        /// Hides only; no event is published.
        /// </summary>
        public void OnCloseCommandExecuted()
        {     
            IsOpen = false;
        }

        public string Title
	    {
		    get { return _title; }
		    set { _title = value;
                RaisePropertyChanged(() => Title);
		    }
	    }


        public string Message
	    {
		    get { return _message; }
		    set { _message = value;
                RaisePropertyChanged(() => Message);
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
        
        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }
}
