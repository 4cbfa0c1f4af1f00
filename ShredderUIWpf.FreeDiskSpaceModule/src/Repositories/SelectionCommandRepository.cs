using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FreeDiskSpaceModule.Repositories {
    public class SelectionCommandRepository : ISelectionCommandRepository {
        public IEnumerable<SelectionCommand> GetSelectionCommands() {
            // A new list is built on each call, so callers may change it freely. The Choise
            // command comes first with the caption "Selection".
            return new List<SelectionCommand> {
                new SelectionCommand(SelectionCommandType.Choise) {Title = "Selection"},
                new SelectionCommand(SelectionCommandType.UncheckAll) {Title = "Deselect All"},
                new SelectionCommand(SelectionCommandType.SelectAll) {Title = "Select All"},
                new SelectionCommand(SelectionCommandType.InvertAll) {Title = "Invert Selection"}
            };
        }
    }
}
