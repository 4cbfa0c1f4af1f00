using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which hides or shows explorer.
    /// </summary>
    public class ShowShellEvent : CompositePresentationEvent<bool>
    {
    }
}
