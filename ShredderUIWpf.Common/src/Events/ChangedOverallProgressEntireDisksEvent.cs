using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Carries overall progress while whole disks are wiped.
    /// </summary>
    public class ChangedOverallProgressEntireDisksEvent : CompositePresentationEvent<ChangedOverallProgressEventArgs>
    {
    }
}
