/*
 * Supplies a fixed list of four selection commands, each with the title used for display, to the
 * folders view model.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FoldersModule.Repositories
{
    public class SelectionCommandRepository : ISelectionCommandRepository
    {
        public IEnumerable<SelectionCommand> GetSelectionCommands()
        {
            // Choise comes first because the view model takes the first entry as its initial
            // command, and choosing Choise performs no selection change.
            return new List<SelectionCommand>()
            {
                new SelectionCommand(SelectionCommandType.Choise){Title="Selection"},
                new SelectionCommand(SelectionCommandType.UncheckAll){Title="Deselect All"},
                new SelectionCommand(SelectionCommandType.SelectAll){Title="Select All"},
                new SelectionCommand(SelectionCommandType.InvertAll){Title="Invert Selection"}
            };
        }
    }
}
