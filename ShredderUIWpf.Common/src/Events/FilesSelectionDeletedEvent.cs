/*
 * Prism aggregator event whose payload is a sequence of the model's FileInfo items.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class FilesSelectionDeletedEvent : CompositePresentationEvent<IEnumerable<FileInfo>>
    {
    }
}
