/*
 * Prism aggregator event whose payload is a sequence of FileInfoToRecover entries.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DeletedFilesAddedEvent : CompositePresentationEvent<IEnumerable<FileInfoToRecover>>
    {
    }
}
