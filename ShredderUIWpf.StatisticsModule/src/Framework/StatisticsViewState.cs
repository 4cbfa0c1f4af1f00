namespace ShredderUIWpf.StatisticsModule.Framework
{
    /// <summary>
    /// Which panel the statistics view shows: the ready (start) panels, a run in progress, or a
    /// finished run.
    /// </summary>
    public enum StatisticsViewState
    {
        None,
        ReadyToShredding,
        Shredding,
        ShreddingEnded,
        ReadyToScanning,
        Scanning,
        ReadyToRecover,
        Recovering,
        RecoveringEnded
    }
}
