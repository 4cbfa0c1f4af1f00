using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which pushes status text to the status bar.
    /// </summary>

    public class PushStatusEvent : CompositePresentationEvent<string>
    {
    }
}
