/*
 * Defines the states a disk moves through during whole-disk shredding, and a DiskInfo subclass
 * that holds one disk's selection, progress, step counts and error text for binding. Each property
 * setter stores its value and then raises PropertyChanged through the inherited
 * RaisePropertyChanged, so bound views refresh.
 */
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.EntireDiskShreddingModule.Models
{
    public enum State
    {
        None,
        ToShredding,
        Shredding,
        Fail,
        FileSystemNotSupport,
        Unmounted,
        AbortedUnmounted,
        Stopped,
        Done
    }

    public class ExtendedEntireDiskSpaceInfo : DiskInfo
    {
        private int _step;
        private int _steps;

        private double _process;

        private bool _isSelected;

        private State _state;

        private string _errorMessage;

        public ExtendedEntireDiskSpaceInfo()
        {
            _state = State.None;
        }

        /// <summary>
        /// This property and SelectedSize are plain virtual auto-properties, so they raise no
        /// change notification.
        /// </summary>
        public virtual long ShreddedSize { get; set; }

        public virtual long SelectedSize { get; set; }

        public int Step
        {
            get { return _step; }
            set
            {
                _step = value;
                RaisePropertyChanged(() => Step);
            }
        }

        public int Steps
        {
            get { return _steps; }
            set
            {
                _steps = value;
                RaisePropertyChanged(() => Steps);
            }
        }

        public double Process
        {
            get { return _process; }
            set
            {
                _process = value;
                RaisePropertyChanged(() => Process);
                // Progress updates also re-notify IsSelected and State, so bindings on them, such
                // as the checkbox image converter, re-evaluate even though their values are not
                // changed here.
                RaisePropertyChanged(() => IsSelected);
                RaisePropertyChanged(() => State);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                // Only the notification is sent; the stored state is left unchanged, so a
                // State-bound image re-runs its converter on each selection change.
                RaisePropertyChanged(() => State);
            }
        }

        public State State
        {
            get { return _state; }
            set
            {
                // There is no equality check, so assigning the current value still raises the
                // notification.
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }
    }
}
