namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// A null value leaves that part of the statistics panel as it is.
    /// </summary>
    public class ChangedStatisticsViewEventArgs
    {
        public bool? HasVisibleRunAgain { get; set; }
    }
}
