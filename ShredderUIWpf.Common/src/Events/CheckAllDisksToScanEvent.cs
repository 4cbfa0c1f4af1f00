/*
 * Prism aggregator event whose payload is a single bool flag.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class CheckAllDisksToScanEvent : CompositePresentationEvent<bool>
    {
    }
}
