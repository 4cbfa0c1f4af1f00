using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which reports about closing mini notification panel
    /// </summary>

    public class MiniNotificationClosedEvent : CompositePresentationEvent<bool>
    {
    }
}
