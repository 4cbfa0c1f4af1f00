using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// The page the main window is to show.
    /// </summary>
    public class ChangedCurrentMainWindowViewEvent : CompositePresentationEvent<MainWindowViews>
    {
    }
}
