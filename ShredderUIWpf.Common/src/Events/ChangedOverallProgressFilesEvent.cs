using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Carries overall progress while files and folders are shredded.
    /// </summary>
    public class ChangedOverallProgressFilesEvent : CompositePresentationEvent<ChangedOverallProgressEventArgs>
    {
    }
}
