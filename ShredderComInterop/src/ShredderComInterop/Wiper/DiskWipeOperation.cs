using ShredderCOM.net;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// Wipes the free space of the disks given.
    /// </summary>
    public class DiskWipeOperation : WipeOperation
    {
        public DiskWipeOperation(WipeMethod method, Settings settings, string[] disks)
            : base(method, settings, disks)
        {
        }

        protected override ShredderResult Wipe(ShredderClass shredder, string item)
        {
            return shredder.WipeFreeSpace(item);
        }
    }
}
