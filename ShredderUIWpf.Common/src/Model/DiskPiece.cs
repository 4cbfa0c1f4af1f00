using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.ViewModel;

namespace ShredderUIWpf.Common.Model {
    /// <summary>
    /// Base type for file and folder entries whose setters raise change notifications. Two pieces
    /// are equal when they have the same Path and the same IsInvalid flag. Size and count changes
    /// are sent up to the Parent folder.
    /// </summary>
    public abstract class DiskPiece : NotificationObject {
        private string _caption;
        private string _path;
        private DateTime _date;
        private DateTime _datecreated;
        private bool _isInvalid;
        private bool _isSizeVisible;
        private string _pathWithSlash;

        /// <summary>
        /// IsFake is fixed here, and afterwards only MakeMeFake can change it, and only to true.
        /// </summary>
        protected DiskPiece(bool isfake) {
            IsFake = isfake;
        }

        public bool IsFake { get; private set; }

        public bool IsSizeVisible {
            get { return _isSizeVisible; }
            set {
                _isSizeVisible = value;
                RaisePropertyChanged(() => IsSizeVisible);
            }
        }

        public bool IsInvalid {
            get { return _isInvalid; }
            set {
                _isInvalid = value;
                RaisePropertyChanged(() => IsInvalid);
            }
        }

        public virtual string Caption {
            get { return _caption; }
            set {
                _caption = value;
                RaisePropertyChanged(() => Caption);
            }
        }

        public virtual string Path {
            get { return _path; }
            set {
                _path = value;
                // Recompute PathWithSlash before notifying, so listeners of Path see a matching
                // value. Path must be non-null, because the PathWithSlash setter calls EndsWith on
                // it.
                PathWithSlash = _path;
                RaisePropertyChanged(() => Path);
            }
        }

        public virtual string PathWithSlash {
            get { return _pathWithSlash; }
            // A backslash is appended only when missing, e.g. "C:\Temp" becomes "C:\Temp\" while
            // "C:\" stays the same; this property raises no notification of its own.
            private set { _pathWithSlash = value.EndsWith("\\") ? value : value + "\\"; }
        }

        public DateTime Date {
            get { return _date; }
            set {
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public DateTime DateCreated {
            get { return _datecreated; }
            set {
                _datecreated = value;
                RaisePropertyChanged(() => DateCreated);
            }
        }

        public virtual FolderInfo Parent { get; set; }

        public virtual long Size { get; set; }

        public virtual long FullSize { get; set; }

        /// <summary>
        /// Each of these helpers forwards a delta to the parent's totals, doing nothing when there
        /// is no parent or the delta is zero.
        /// </summary>
        protected void UpdateParentSubFoldersSize(long added) {
            if ((Parent != null) && (added != 0)) { Parent.AddSubFoldersSize(added); }
        }

        protected void UpdateParentSubFilesSize(long added) {
            if ((Parent != null) && (added != 0)) { Parent.AddSubFilesSize(added); }
        }

        protected void UpdateParentSubFoldersCount(long added) {
            if ((Parent != null) && (added != 0)) { Parent.AddSubFoldersCount(added); }
        }

        protected void UpdateParentSubFilesCount(long added) {
            if ((Parent != null) && (added != 0)) { Parent.AddSubFilesCount(added); }
        }

        /// <summary>
        /// Comparing hash codes only filters quickly, since equal Paths already give equal hashes;
        /// the decision rests on Path and IsInvalid.
        /// </summary>
        public static bool operator ==(DiskPiece diskPiece1, DiskPiece diskPiece2) {
            if (((object)diskPiece1 == null) && ((object)diskPiece2 == null)) { return true; }
            if (((object)diskPiece1 == null) || ((object)diskPiece2 == null)) { return false; }
            return ((diskPiece1.GetHashCode() == diskPiece2.GetHashCode())
                    && ((diskPiece1.Path == diskPiece2.Path) && (diskPiece1.IsInvalid == diskPiece2.IsInvalid)));
        }

        public static bool operator !=(DiskPiece diskPiece1, DiskPiece diskPiece2) { return !(diskPiece1 == diskPiece2); }

        /// <summary>
        /// The hash depends on Path alone, so it stays consistent with ==, but it changes whenever
        /// Path is reassigned.
        /// </summary>
        public override int GetHashCode() { return ((Path == null) ? 0 : Path.GetHashCode()); }

        public override bool Equals(object obj) {
            var diskPiece = obj as DiskPiece;
            if (diskPiece == null) { return false; }
            return this == diskPiece;
        }

        /// <summary>
        /// Rebuilds Path from the captions of the ancestor chain, stopping at the first ancestor
        /// that is missing or has a null Path. Needs at least one such ancestor, or Pop throws on
        /// the empty stack.
        /// </summary>
        public void RefreshName()
        {
            var sb = new StringBuilder();
            var stack = new Stack<FolderInfo>();

            var parent = Parent;

            while (parent != null && parent.Path != null) 
            {
                stack.Push(parent);
                parent = parent.Parent;
            }
            // The topmost ancestor is added without a separator and every later one with a
            // trailing backslash. For example, ancestors "C:\" then "Docs" with Caption "a.txt"
            // give "C:\Docs\a.txt".
            var fo = stack.Pop();
            
            sb.Append(fo.Caption);
            while (stack.Count > 0)
            {
                fo = stack.Pop();
                sb.Append(fo.Caption + "\\");
            }
            Path = sb.Append(Caption).ToString();
        }

        public virtual BitmapSource Icon { get; set; }

        public virtual string Type { get; set; }

        public virtual long Count { get; set; }

        public void MakeMeFake() { IsFake = true; }
    }
}
