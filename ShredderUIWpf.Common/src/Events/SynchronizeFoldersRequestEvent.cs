using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents synchronize folders request
    /// </summary>
    public class SynchronizeFoldersRequestEvent : CompositePresentationEvent<bool>
    {
    }
}
