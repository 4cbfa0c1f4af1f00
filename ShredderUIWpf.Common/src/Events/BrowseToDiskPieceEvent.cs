/*
 * Prism aggregator event whose payload is a List of DiskPiece items.
 */
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class BrowseToDiskPieceEvent : CompositePresentationEvent<List<DiskPiece>>
    {
    }
}
