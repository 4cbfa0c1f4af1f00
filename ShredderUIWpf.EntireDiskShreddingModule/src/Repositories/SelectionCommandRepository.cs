/*
 * Supplies a fixed set of four selection commands, each tagged with a SelectionCommandType and
 * given the title shown to the user.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.EntireDiskShreddingModule.Repositories
{
    public class SelectionCommandRepository : ISelectionCommandRepository
    {
        #region Implementation of ISelectionCommandRepository

        public IEnumerable<SelectionCommand> GetSelectionCommands()
        {
            // A new list is built on every call, in the order Choise, UncheckAll, SelectAll,
            // InvertAll, so callers never share one instance.
            return new List<SelectionCommand>
                {
                    new SelectionCommand(SelectionCommandType.Choise) {Title = "Selection"},
                    new SelectionCommand(SelectionCommandType.UncheckAll) {Title = "Deselect All"},
                    new SelectionCommand(SelectionCommandType.SelectAll) {Title = "Select All"},
                    new SelectionCommand(SelectionCommandType.InvertAll) {Title = "Invert Selection"}
                };
        }

        #endregion
    }
}
