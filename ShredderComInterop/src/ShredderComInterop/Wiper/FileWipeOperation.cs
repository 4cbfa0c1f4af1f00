using ShredderCOM.net;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// Shreds files and folders: each file (all files below a folder) is overwritten by the
    /// method's passes, then renamed and deleted as the settings say; a folder is removed after
    /// its files when DeleteAfterWipe is set.
    /// </summary>
    public class FileWipeOperation : WipeOperation
    {
        public FileWipeOperation(WipeMethod method, Settings settings, string[] paths)
            : base(method, settings, paths)
        {
        }

        protected override ShredderResult Wipe(ShredderClass shredder, string item)
        {
            return shredder.WipeFile(item);
        }
    }
}
