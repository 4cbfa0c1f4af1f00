using Microsoft.Practices.Prism.Events;

namespace ShredderUIWpf.Common.Events
{
    /// <summary>
    /// Mutable payload; every subscriber gets the same instance.
    /// </summary>
    public class ShreddingEventArg
    {
        /// <summary>
        /// Identifies which source the shredding state applies to.
        /// </summary>
        public ShreddingSource Source { get; set; }
        public ShreddingState State { get; set; }
    }

    /// <summary>
    /// Represents the event that shredding process was changed
    /// </summary>
    public class ShreddingEvent : CompositePresentationEvent<ShreddingEventArg> {}
}
