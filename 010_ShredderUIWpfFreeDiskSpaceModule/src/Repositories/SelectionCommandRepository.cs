using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FreeDiskSpaceModule.Repositories {
    public class SelectionCommandRepository : ISelectionCommandRepository {
        public IEnumerable<SelectionCommand> GetSelectionCommands() {
            // A new list is built on each call, so callers may change it freely. The Switch
            // command comes first with the caption "Selection".
            return new List<SelectionCommand> {
                new SelectionCommand(SelectionCommandType.Switch) {Title = "Selection"},
                new SelectionCommand(SelectionCommandType.SelectNone) {Title = "Deselect All"},
                new SelectionCommand(SelectionCommandType.SelectAll) {Title = "Select All"},
                new SelectionCommand(SelectionCommandType.Invert) {Title = "Invert Selection"}
            };
        }
    }
}
