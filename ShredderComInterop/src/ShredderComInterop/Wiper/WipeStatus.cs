namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// The state of one item of a wipe operation. WipeStatusHelper.IsFailed tells the failures.
    /// </summary>
    public enum WipeStatus
    {
        Unknown,
        WaitingForProcessing,
        Processed,
        NotFound,
        Locked,
        Paused,
        Resumed,
        Stopped,
        LimitDateWipe,
        FileSystemNotSupported,
        FileSystemUnmounted,
        UnmountedAbortation,
        Interrupted,
        AccessDenied,
        Failed
    }
}
