using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which reports about updated list of the local disks
    /// </summary>
    public class PluggableDeviceListUpdatedEvent : CompositePresentationEvent<bool> { }
}
