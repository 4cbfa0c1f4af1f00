using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents start of the wipe methods selection.
    /// </summary>
    public class MethodsSelectionStartEvent : CompositePresentationEvent<bool>
    {
    }
}
