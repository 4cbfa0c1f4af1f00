/*
 * Prism aggregator event whose payload is a sequence of strings.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    public class AddDiskToScanFromExternalEvent : CompositePresentationEvent<IEnumerable<string>>
    {
    }
}
