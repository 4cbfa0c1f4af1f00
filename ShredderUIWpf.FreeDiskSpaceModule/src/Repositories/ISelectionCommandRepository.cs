/*
 * Contract for a source of SelectionCommand items, returned as an enumerable.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FreeDiskSpaceModule.Repositories {
    public interface ISelectionCommandRepository {
        IEnumerable<SelectionCommand> GetSelectionCommands();
    }
}
