/*
 * Prism aggregator event whose payload is a ChapterType value.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class ChangeCurrentChapterCommands : CompositePresentationEvent<ChapterType>
    {
    }
}
