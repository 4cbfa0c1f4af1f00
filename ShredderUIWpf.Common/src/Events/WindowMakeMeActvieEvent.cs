using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents event to make Application Main Window Active
    /// </summary>
    public class WindowMakeMeActvieEvent : CompositePresentationEvent<bool> { }
}
