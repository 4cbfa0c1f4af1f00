using ShredderCOM.net;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// Wipes whole disks. A disk stopped by the user ends as Interrupted and one that went away as
    /// UnmountedAbortation, the statuses the entire-disk view reads.
    /// </summary>
    public class EntireDiskWipeOperation : WipeOperation
    {
        public EntireDiskWipeOperation(WipeMethod method, Settings settings, string[] disks)
            : base(method, settings, disks)
        {
        }

        protected override ShredderResult Wipe(ShredderClass shredder, string item)
        {
            return shredder.WipeDisk(item);
        }

        protected override WipeStatus ToStatus(ShredderResult result)
        {
            switch (result)
            {
                case ShredderResult.Stopped:
                    return WipeStatus.Interrupted;
                case ShredderResult.Unmounted:
                    return WipeStatus.UnmountedAbortation;
                default:
                    return base.ToStatus(result);
            }
        }
    }
}
