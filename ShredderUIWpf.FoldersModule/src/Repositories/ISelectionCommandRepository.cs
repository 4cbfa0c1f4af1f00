/*
 * Read-only access to a sequence of SelectionCommand values, through one method.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.FoldersModule.Repositories
{
    public interface ISelectionCommandRepository
    {
        IEnumerable<SelectionCommand> GetSelectionCommands();
    }
}
