/*
 * Hides the source of the selection commands offered for the disk list.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.EntireDiskShreddingModule.Repositories
{
    public interface ISelectionCommandRepository
    {
        IEnumerable<SelectionCommand> GetSelectionCommands();
    }
}
