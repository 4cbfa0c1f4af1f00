using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents showing of shredding mini notification panel
    /// </summary>
    public class ShowMiniNotificationPanel : CompositePresentationEvent<ShowNotifyArgs>
    {
    }
}
