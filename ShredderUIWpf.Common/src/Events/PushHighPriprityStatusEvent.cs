using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which push highpriority status text to the status bar.
    /// </summary>
    
    public class PushHighPriprityStatusEvent : CompositePresentationEvent<string>
    {
    }
}
