using System.Collections.Generic;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Interfaces;

namespace ShredderUIWpf.UndeleterModule.Repositories
{
    public class SelectionCommandRepository : ISelectionCommandRepository
    {
        #region ISelectionCommandRepository implementation

        /// <summary>
        /// Returns a new list on every call, in the fixed order given, which is the order callers
        /// receive the commands.
        /// </summary>
        public IEnumerable<SelectionCommand> GetSelectionCommands()
        {
            return new System.Collections.Generic.List<SelectionCommand>()
            {
                new SelectionCommand(SelectionCommandType.Invert){Title="Selection"},
                new SelectionCommand(SelectionCommandType.DeselectAll){Title="Deselect All"},
                new SelectionCommand(SelectionCommandType.SelectAll){Title="Select All"},
                new SelectionCommand(SelectionCommandType.InvertSelection){Title="Invert Selection"},
            };
        }
        #endregion


    }
}
