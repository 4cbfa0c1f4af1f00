using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Removes a disk from the list to scan; the pair of DiskToScannigAddedEvent.
    /// </summary>
    public class DiskToScannigDeletedEvent : CompositePresentationEvent<DiskInfo>
    {
    }
}
