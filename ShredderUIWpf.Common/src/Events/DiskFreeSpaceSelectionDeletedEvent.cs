/*
 * Prism aggregator event whose payload is one DiskInfo instance.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class DiskFreeSpaceSelectionDeletedEvent : CompositePresentationEvent<DiskInfo>
    {
    }
}
