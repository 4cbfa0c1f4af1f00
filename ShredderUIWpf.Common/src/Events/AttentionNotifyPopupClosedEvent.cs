/*
 * Prism aggregator event whose payload is a single bool value.
 */
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    public class AttentionNotifyPopupClosedEvent : CompositePresentationEvent<bool>
    {
    }
}
