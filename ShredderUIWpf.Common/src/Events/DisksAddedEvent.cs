/*
 * Prism aggregator event whose payload is a sequence of strings.
 */
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;

namespace ShredderUIWpf.Common.Events
{
    public class DisksAddedEvent : CompositePresentationEvent<IEnumerable<string>>
    {
    }
}
