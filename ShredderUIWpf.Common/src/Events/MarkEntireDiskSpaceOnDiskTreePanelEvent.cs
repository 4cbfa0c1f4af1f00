/*
 * Prism aggregator event whose payload is a MarkDiskArg instance.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;

namespace ShredderUIWpf.Common.Events
{
    public class MarkEntireDiskSpaceOnDiskTreePanelEvent : CompositePresentationEvent<MarkDiskArg>
    {
    }
}
