using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Folders that need refreshing.
    /// </summary>
    public class FoldersRefreshNeededEvent : CompositePresentationEvent<IEnumerable<FolderInfo>>
    {
    }
}
