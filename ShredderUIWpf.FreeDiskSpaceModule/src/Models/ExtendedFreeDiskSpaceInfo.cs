/*
 * Holds per-disk progress for free-space shredding on top of DiskInfo: current step, step count,
 * progress value, selection flag, state and error text. Each of these setters stores the value and
 * then raises change notifications through the inherited RaisePropertyChanged, so bound views
 * refresh. The two size properties raise none.
 */
using ShredderUIWpf.Common.Model;
using System.Linq.Expressions;

namespace ShredderUIWpf.FreeDiskSpaceModule.Models {
    public class ExtendedFreeDiskSpaceInfo : DiskInfo {

        private int _step;
        private int _steps;
        private double _process;
        private bool _isSelected;
        private State _state;
        private string _errorMessage;

        /// <summary>
        /// New items start in State.None, which the checkbox converter shows as an unselected box.
        /// </summary>
        public ExtendedFreeDiskSpaceInfo() {
            _state = State.None;
        }
        public virtual long ShreddedSize { get; set; }
        public virtual long SelectedSize { get; set; }
        public int Step {
            get { return _step; }
            set {
                _step = value;
                RaisePropertyChanged(() => Step);
            }
        }

        public int Steps {
            get { return _steps; }
            set {
                _steps = value;
                RaisePropertyChanged(() => Steps);
            }
        }

        /// <summary>
        /// Setting Process also notifies IsSelected and State without changing them, so bindings on
        /// those re-read their values on every progress update.
        /// </summary>
        public double Process {
            get { return _process; }
            set {
                _process = value;
                RaisePropertyChanged(() => Process);
                RaisePropertyChanged(() => IsSelected);      
                RaisePropertyChanged(() => State);
            }
        }

        /// <summary>
        /// Notifies State as well, so State bindings refresh whenever the selection changes.
        /// </summary>
        public bool IsSelected {
            get { return _isSelected; }
            set {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);              
                RaisePropertyChanged(() => State);
            }
        }

        public State State {
            get { return _state; }
            set {
                _state = value;
                RaisePropertyChanged(() => State);          
            }
        }

        public string ErrorMessage {
            get { return _errorMessage; }
            set {
                _errorMessage = value;
                RaisePropertyChanged(()=>ErrorMessage);
            }
        }

    }
}
