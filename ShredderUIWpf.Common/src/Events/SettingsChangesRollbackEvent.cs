using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents user requirement for settings rollback
    /// (e.i. disposing of changes)
    /// </summary>
    public class SettingsChangesRollbackEvent : CompositePresentationEvent<bool> { }
}
