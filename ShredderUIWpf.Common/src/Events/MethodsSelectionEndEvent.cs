using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents end of the wipe methods selection.
    /// </summary>
    public class MethodsSelectionEndEvent : CompositePresentationEvent<bool>
    {
    }
}
