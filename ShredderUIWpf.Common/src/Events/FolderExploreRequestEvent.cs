using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents typing in the folder exploring URI and actually explores folder
    /// according to URI
    /// </summary>
    public class FolderExploreRequestEvent : CompositePresentationEvent<string> { }
}
