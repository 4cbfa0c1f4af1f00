using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents creation of new session
    /// </summary>
    public class StartNewSessionEvent : CompositePresentationEvent<bool> { }
}
