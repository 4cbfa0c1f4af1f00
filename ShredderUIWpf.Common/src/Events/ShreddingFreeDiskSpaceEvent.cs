using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents the shredding startup from the toolbar.
    /// </summary>
    public class ShreddingFreeDiskSpaceEvent : CompositePresentationEvent<bool> { }
}
