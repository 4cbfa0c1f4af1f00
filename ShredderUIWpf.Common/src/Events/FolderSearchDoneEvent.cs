using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents folder search done event
    /// </summary>
    public class FolderSearchDoneEvent : CompositePresentationEvent<bool> { }
}
