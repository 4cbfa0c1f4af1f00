/*
 * Prism aggregator event whose payload is one DiskPiece instance.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class DiskPieceDeletedFromFileSystemEvent : CompositePresentationEvent<DiskPiece>
    {
    }
}
