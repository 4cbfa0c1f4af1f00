/*
 * Prism aggregator event whose payload is a single string value.
 */
using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    public class RequestWaitingCursorEvent : CompositePresentationEvent<string>
    {
    }
}
