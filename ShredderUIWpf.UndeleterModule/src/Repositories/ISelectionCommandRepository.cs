/*
 * Defines a repository contract that returns an enumerable sequence of SelectionCommand objects.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.UndeleterModule.Repositories
{
    public interface ISelectionCommandRepository
    {
        IEnumerable<SelectionCommand> GetSelectionCommands();
    }
}
