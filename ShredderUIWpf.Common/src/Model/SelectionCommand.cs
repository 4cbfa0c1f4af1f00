/*
 * A bindable pair of a display title and a selection command type. Each setter raises
 * PropertyChanged for its own property, so WPF bindings refresh.
 */
using Microsoft.Practices.Prism.ViewModel;
namespace ShredderUIWpf.Common.Model
{
    public class SelectionCommand : NotificationObject
    {
        /// <summary>
        /// The type is stored directly, so no change notification is raised. Title stays null until
        /// assigned.
        /// </summary>
        public SelectionCommand(SelectionCommandType selectionCommandType)
        {
            _selectionCommandType = selectionCommandType;

        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Notification is raised even when the new value equals the old one.
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        private SelectionCommandType _selectionCommandType;
        public SelectionCommandType SelectionCommandType
        {
            get
            {
                return _selectionCommandType;
            }
            set
            {
                _selectionCommandType = value;
                RaisePropertyChanged(() => SelectionCommandType);
            }
        }
    }
}
