using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents user requiment for commit of settings changes
    /// </summary>
    public class SettingsChangesCommitEvent : CompositePresentationEvent<bool> { }
}
