/*
 * Prism aggregator event whose payload is a sequence of FolderInfo instances.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DirectoriesSelectionChangedEvent : CompositePresentationEvent<IEnumerable<FolderInfo>>
    {
    }
}
