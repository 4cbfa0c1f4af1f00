using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents window UI elements update event.
    /// </summary>
    public class UpdateWindowUIElementsEvent : CompositePresentationEvent<WindowUIElementsState>
    {
    }
}
