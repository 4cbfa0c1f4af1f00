/*
 * Prism aggregator event whose payload maps each string key to a sequence of FileInfoToRecover
 * entries.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DiskFilesAddedEvent : CompositePresentationEvent<IDictionary<string, IEnumerable<FileInfoToRecover>>>
    {
    }
}
