using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Mutable payload; every subscriber gets the same instance.
    /// </summary>
    public class PluggableDeviceStateChangedEventArg
    {
        /// <summary>
        /// Device identified by name only.
        /// </summary>
        public string DeviceName { get; set; }
        public PluggableDeviceState State { get; set; }
    }

    /// <summary>
    /// Event which says that some local disk just had been plugged in or plugged out
    /// </summary>
    public class PluggableDeviceStateChangedEvent : CompositePresentationEvent<PluggableDeviceStateChangedEventArg> {}
}
