using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Mutable payload; every subscriber gets the same instance, so a change made by one is seen by
    /// the others.
    /// </summary>
    public class NotifyArgs
    {
        public string Message { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Represents showing of shredding information panel
    /// </summary>
    public class ShowNotification : CompositePresentationEvent<NotifyArgs> { }
}
