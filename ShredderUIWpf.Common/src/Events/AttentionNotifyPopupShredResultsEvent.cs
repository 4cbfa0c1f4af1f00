/*
 * Prism aggregator event whose payload is a single bool value.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class AttentionNotifyPopupShredResultsEvent : CompositePresentationEvent<bool>
    {
    }
}
