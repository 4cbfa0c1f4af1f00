/*
 * Prism aggregator event that publishes a ChangedOverallProgressEventArgs instance to subscribers.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class ChangedOverallProgressFreeDisksEvent : CompositePresentationEvent<ChangedOverallProgressEventArgs>
    {
    }
}
