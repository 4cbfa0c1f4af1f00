/*
 * Prism aggregator event whose payload is a sequence of DiskInfo instances.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DiskEntireSpaceCollectionInitializedEvent : CompositePresentationEvent<IEnumerable<DiskInfo>>
    {
    }
}
