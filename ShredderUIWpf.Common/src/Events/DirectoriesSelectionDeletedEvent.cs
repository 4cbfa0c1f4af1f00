/*
 * Prism aggregator event whose payload is one FolderInfo instance.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class DirectoriesSelectionDeletedEvent : CompositePresentationEvent<FolderInfo>
    {
    }
}
