using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents hiding of information panel
    /// </summary>
    public class HideNotification : CompositePresentationEvent<bool> { }
}
