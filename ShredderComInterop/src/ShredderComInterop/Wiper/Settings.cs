namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// The options of one wipe operation.
    /// </summary>
    public class Settings
    {
        public int BufferSize { get; set; }

        /// <summary>
        /// How many times all the method's passes are written.
        /// </summary>
        public uint RepeatCount { get; set; }

        public bool ZeroAfterWipe { get; set; }

        public bool DeleteAfterWipe { get; set; }

        public bool WipeNames { get; set; }

        public bool UnlockFiles { get; set; }

        public bool FormatDiskAfterFullWipe { get; set; }
    }
}
