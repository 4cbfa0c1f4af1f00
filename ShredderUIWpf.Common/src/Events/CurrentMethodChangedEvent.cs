using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;
using ShredderComInterop.Wiper;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents the event that shredding method was changed in model
    /// </summary>

    public class CurrentMethodChangedEvent : CompositePresentationEvent<WipeMethod> { }
}
