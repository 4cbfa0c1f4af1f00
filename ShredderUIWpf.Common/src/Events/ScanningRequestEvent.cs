using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Represents signal for scanning module to start or stop scanning
    /// </summary>
    public class ScanningRequestEvent : CompositePresentationEvent<ScanningRequestState>
    {
    }
}
