/*
 * Prism aggregator event whose payload is a sequence of DiskPiece instances.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DiskPiecesSelectionAddedEvent : CompositePresentationEvent<IEnumerable<DiskPiece>>
    {
    }
}
