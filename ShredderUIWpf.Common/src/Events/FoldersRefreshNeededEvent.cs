using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Folders that need refreshing. The type name differs from its file name.
    /// </summary>
    public class FoldersRefreshNeededEvent : CompositePresentationEvent<IEnumerable<FolderInfo>>
    {
    }
}
