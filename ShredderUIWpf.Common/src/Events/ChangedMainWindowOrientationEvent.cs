using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// True puts the navigation panel on the right.
    /// </summary>
    public class ChangedMainWindowOrientationEvent : CompositePresentationEvent<bool>
    {
    }
}
