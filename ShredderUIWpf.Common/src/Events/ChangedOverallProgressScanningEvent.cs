/*
 * Prism aggregator event whose payload is a single double value.
 */
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    public class ChangedOverallProgressScanningEvent : CompositePresentationEvent<double>
    {
    }
}
