/*
 * Supplies the selection commands for the module. Each call builds a new list of four commands:
 * the Choise entry titled "Selection" comes first, followed by Deselect All, Select All and Invert
 * Selection in that order.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Interfaces;

namespace ShredderUIWpf.UndeleterModule.Repositories
{
    public class SelectionCommandRepository : ISelectionCommandRepository
    {
        #region ISelectionCommandRepository implementation

        public IEnumerable<SelectionCommand> GetSelectionCommands()
        {
            return new System.Collections.Generic.List<SelectionCommand>()
            {
                new SelectionCommand(SelectionCommandType.Choise){Title="Selection"},
                new SelectionCommand(SelectionCommandType.UncheckAll){Title="Deselect All"},
                new SelectionCommand(SelectionCommandType.SelectAll){Title="Select All"},
                new SelectionCommand(SelectionCommandType.InvertAll){Title="Invert Selection"},
            };
        }
        #endregion


    }
}
