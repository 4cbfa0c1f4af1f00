using ShredderCOM.net;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// A wipe method: its name and description, and the passes it gives the engine.
    /// </summary>
    public abstract class WipeMethod
    {
        public abstract string Name { get; }

        public abstract string Description { get; }

        /// <summary>
        /// Adds the method's passes to the shredder, in order.
        /// </summary>
        public abstract void Setup(IShredder shredder);
    }
}
