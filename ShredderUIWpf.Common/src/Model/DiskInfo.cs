/*
 * Describes one drive for display. Size and IsSelected notify bindings when set, and the two
 * Friendly properties build display text from the Caption, Path and Type that DiskPiece holds.
 */
namespace ShredderUIWpf.Common.Model
{
    public class DiskInfo : DiskPiece
    {
        public DiskInfo()
            : this(false)
        {
        }

        public DiskInfo(bool isFake)
            : base(isFake)
        {
        }

        private long _size;
        public override long Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                this.RaisePropertyChanged(() => this.Size);
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }

        public string FriendlyCaption
        {
            get
            {
                if (string.IsNullOrEmpty(Caption))
                    return Path;

                // Example: Caption "System" and Path "C:\" give "System (C:\)". An empty or null
                // Caption shows the Path alone.
                return string.Format("{0} ({1})", Caption, Path);
            }
        }

        public string FriendlyDiskType
        {
            get
            {
                // The match ignores case. A null Type compares as non-zero to both strings and
                // ends in "unknown".
                if (string.Compare(Type, "Fixed", true) == 0)
                    return "Local";
                else if (string.Compare(Type, "Removable", true) == 0)
                    return "Removable";
                else
                    return "unknown";
            }
        }
    }
}
