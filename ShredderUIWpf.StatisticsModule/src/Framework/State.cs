namespace ShredderUIWpf.StatisticsModule.Framework
{
    /// <summary>
    /// Whether the progress panel is collapsed or extended.
    /// </summary>
    public enum State
    {
        Extended,
        Collapsed
    }
}
