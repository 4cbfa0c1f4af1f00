/*
 * Prism aggregator event whose payload is one model FileInfo.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class OpenFileEvent : CompositePresentationEvent<FileInfo>
    {
    }
}
