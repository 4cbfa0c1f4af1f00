/*
 * Value-type payload pairing a long count with a ChapterType, copied on each pass.
 */
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public struct ChapterCountChangedEventArgs
    {
        public long Count { get; set; }
        public ChapterType Type { get; set; }
    }
}
