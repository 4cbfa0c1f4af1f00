using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Event which fires when grid explorer visibility mode changes.
    /// </summary>
    public class GridExplorerVisibilityModeChangedEvent :
        CompositePresentationEvent<GridExplorerVisibilityMode> { }
}
