/*
 * Prism aggregator event whose payload is a ShowNotifyArgs instance.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;

namespace ShredderUIWpf.Common.Events
{
    public class ShowMicroNotificationPanel : CompositePresentationEvent<ShowNotifyArgs>
    {
    }
}
