/*
 * Prism aggregator event whose payload is a ChapterCountChangedEventArgs struct.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class ChapterCountChangedEvent : CompositePresentationEvent<ChapterCountChangedEventArgs>
    {
    }
}
