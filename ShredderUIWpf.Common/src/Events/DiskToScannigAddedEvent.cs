using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents the event of adding disk to file list that will be shredded and
    /// requests start of scanning
    /// </summary>
    public class DiskToScannigAddedEvent : CompositePresentationEvent<DiskInfo>
    {
    }
}
