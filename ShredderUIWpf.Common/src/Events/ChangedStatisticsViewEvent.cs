using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Changes what the statistics panel offers.
    /// </summary>
    public class ChangedStatisticsViewEvent : CompositePresentationEvent<ChangedStatisticsViewEventArgs>
    {
    }
}
