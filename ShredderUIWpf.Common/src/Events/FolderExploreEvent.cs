using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents new requested folder content. Folers need to be added to current bookmark.
    /// </summary>
    public class FolderExploreEvent : CompositePresentationEvent<FolderInfo>
    {
    }
}
