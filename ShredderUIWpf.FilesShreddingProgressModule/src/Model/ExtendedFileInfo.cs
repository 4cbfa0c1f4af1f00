/*
 * Keeps a file's progress percentage and pushes each change in shredded bytes to every ancestor
 * folder's ShreddedSize. Files whose FileInfo is not selected count 0 bytes.
 */
using log4net;
using ShredderUIWpf.Common.Model;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;

namespace ShredderUIWpf.FilesShreddingProgressModule.Model
{
    public class ExtendedFileInfo : ExtendedDiskPiece
    {
        private double _process;
        public override double Process
        {
            get
            {
                return _process;
            }
            set
            {
                // Old and new percents are truncated before the difference: Size 1000 going from
                // 25.7 to 55.2 adds 550 - 250 = 300 to each ancestor. The old value must be read
                // before _process changes.
                AddShreddedSizeToParent(GetShreddedSize((int)value) - GetShreddedSize((int)_process));
                _process = value;
                RaisePropertyChanged(() => Process);
            }
        }

        private void AddShreddedSizeToParent(long p)
        {
            ExtendedFolderInfo folder = ParentExtendedFolderInfo;
            while (folder != null) {
                folder.ShreddedSize += p;
                folder = folder.ParentExtendedFolderInfo;
            }
        }

        public override long ShreddedSize
        {
            get
            {
                return GetShreddedSize((int)Process);
            }
        }

        public override long SelectedSize
        {
            get
            {
                // DiskPiece must be a FileInfo here and in GetShreddedSize.
                if (!(DiskPiece as FileInfo).IsSelected)
                    return 0;

                return DiskPiece.Size;
            }
        }

        private long GetShreddedSize(long percent)
        {
            if (!(DiskPiece as FileInfo).IsSelected)
                return 0;

            // Integer math truncates: Size 999 at 50 percent gives 499.
            return (DiskPiece.Size * percent) / 100;
        }
    }
}
