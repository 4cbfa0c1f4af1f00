/*
 * Models one file in the selection tree. It reports its size and selection to the parent folder as
 * deltas and builds a cached small shell icon. Count is 1 when the file is selected and 0
 * otherwise, so a folder's summed counts give its number of selected files. The IsSelected and
 * Size setters adjust the parent's totals and re-evaluate the parent's tri-state. Select and
 * Deselect change only the flag and leave the totals to the folder that calls them. Clone makes an
 * unselected copy with no parent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Linq;
using ShredderUIWpf.Common.Helpers;
using System.Collections.Generic;
using System.Windows.Media;

namespace ShredderUIWpf.Common.Model
{
    public class FileInfo : DiskPiece, ICloneable
    {
        /// <summary>
        /// Static cache keyed by file extension and shared by every instance. Files with the same
        /// extension reuse whichever icon was built first, and an empty extension is a key too.
        /// </summary>
        private static Dictionary<string, BitmapSource> _icons = new Dictionary<string, BitmapSource>();
        private FolderInfo _parent;
        private bool _isSelected;
        private long _size;
        private string _properties;

        public FileInfo()
            : this(false)
        {
            IsSizeVisible = true;
        }

        public FileInfo(bool isFake)
            : base(isFake)
        {
            IsSizeVisible = true;
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Takes this file's old contribution (0 or 1) off the parent's count before the
                // flag changes, then the last call adds the new one. Without the first step a repeated
                // select would count the file twice.
                UpdateParentSubFilesCount(-Count);
                _isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);

                // UpdateState runs after the flag changes but before the new count is added, so
                // the parent's tri-state comes from the children's flags, not from the counts.
                if (this.Parent != null)
                {
                    this.Parent.UpdateState();
                }

                UpdateParentSubFilesCount(this.Count);
            }
        }

        public override long Size
        {
            get
            {
                return _size;
            }

            set
            {
                // Only the difference goes to the parent. Example: a size of 100 set to 150 passes
                // +50, and 150 set to 0 passes -150.
                var oldSize = this.Size;
                _size = value;
                this.RaisePropertyChanged(() => this.Size);

                UpdateParentSubFilesSize(this.Size - oldSize);
            }
        }

        /// <summary>
        /// Keeps about three significant digits. Example: 512 gives "512", 42.5 gives "42.5" and
        /// 1.5 gives "1.50". Separators follow the current culture.
        /// </summary>
        private string ThreeNonZeroDigits(double value)
        {
            if (value >= 100)
            {
                // No digits after the decimal.
                return value.ToString("0,0");
            }
            else if (value >= 10)
            {
                // One digit after the decimal.
                return value.ToString("0.0");
            }
            else
            {
                // Two digits after the decimal.
                return value.ToString("0.00");
            }
        }

        /// <summary>
        /// Picks the first unit whose next power of 1024 is not below the value. Example 1536: at
        /// i=0, 1536 &gt; 1024; at i=1, 1536 &lt;= 1048576, so 1536/1024 = 1.5 gives "1.50 KB".
        /// Because the test is &lt;=, exactly 1024 stays in "B" and prints with a group separator.
        /// Values past 1024^9 fall through to the "YB" line.
        /// </summary>
        private string ToFileSize(double value)
        {
            string[] suffix = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            for (int i = 0; i < suffix.Length; i++)
            {
                if (value <= (Math.Pow(1024, i + 1)))
                {
                    return ThreeNonZeroDigits(value / Math.Pow(1024, i)) + " " + suffix[i];
                }
            }

            return ThreeNonZeroDigits(value / Math.Pow(1024, suffix.Length - 1)) + " " + suffix[suffix.Length - 1];
        }

        public string SizeString
        {
            get
            {
                return ToFileSize(this.Size);
            }
        }

        public override FolderInfo Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
                this.RaisePropertyChanged(() => this.Parent);

                if (this.Parent != null)
                {
                    this.Parent.UpdateState();
                }
            }
        }

        /// <summary>
        /// Derived from IsSelected; the setter ignores its value.
        /// </summary>
        public override long Count
        {
            get
            {
                return IsSelected ? 1 : 0;
            }

            set
            {
            }
        }

        public string Properties
        {
            get
            {
                return _properties;
            }

            set
            {
                _properties = value;
                this.RaisePropertyChanged(() => this.Properties);
            }
        }

        private string _type;
        public override string Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
                this.RaisePropertyChanged(() => this.Type);
            }
        }

        /// <summary>
        /// Built or fetched from the cache on every read; the setter ignores its value.
        /// </summary>
        public override BitmapSource Icon
        {
            get
            {
                return GetIcon();
            }

            set
            {
            }
        }

        #region Win32

        /// <summary>
        /// With the aspect ratio kept, the smaller scale factor is used for both sides and the
        /// result truncates. Example: 48x32 into 22x22 gives factors 0.458 and 0.6875, so the
        /// result is 22x14. A 16x16 image is scaled up to 22x22. The caller owns and disposes the
        /// returned bitmap.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image image, System.Drawing.Size size, bool preserveAspectRatio = true)
        {
            int newWidth;
            int newHeight;
            if (preserveAspectRatio)
            {
                var originalWidth = image.Width;
                var originalHeight = image.Height;
                var percentWidth = (float)size.Width / (float)originalWidth;
                var percentHeight = (float)size.Height / (float)originalHeight;
                var percent = percentHeight < percentWidth ? percentHeight : percentWidth;
                newWidth = (int)(originalWidth * percent);
                newHeight = (int)(originalHeight * percent);
            }
            else
            {
                newWidth = size.Width;
                newHeight = size.Height;
            }
            var newImage = new System.Drawing.Bitmap(newWidth, newHeight);
            using (var graphicsHandle = System.Drawing.Graphics.FromImage(newImage))
            {
                graphicsHandle.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphicsHandle.DrawImage(image, 0, 0, newWidth, newHeight);
            }
            return newImage;
        }

        private BitmapSource GetIcon()
        {
            try
            {
                // An empty path gives no icon. Any exception in the lookup also returns null and
                // caches nothing, so a later read tries again.
                if (Path == "")
                {
                    return null;
                }

                string extension = System.IO.Path.GetExtension(Path);
                if (_icons.ContainsKey(extension))
                {
                    return _icons[extension];
                }

                SHFILEINFO shinfo = new SHFILEINFO();

                // SHGFI_ICON together with SHGFI_SMALLICON asks the shell to put a small icon
                // handle in shinfo.hIcon.
                Win32.SHGetFileInfo(this.Path, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);

                var icon = System.Drawing.Icon.FromHandle(shinfo.hIcon);
                var bitmap = icon.ToBitmap();
                var resized = ResizeImage(bitmap, new System.Drawing.Size(22, 22), true);
                var resizedBitmap = new System.Drawing.Bitmap(resized);
                // The resized bitmap is turned back into an icon so it can be saved in icon
                // format, which IconBitmapDecoder reads from the stream below.
                System.Drawing.Icon newIcon = System.Drawing.Icon.FromHandle(resizedBitmap.GetHicon());
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                newIcon.Save(stream);

                // Icon.FromHandle does not own its handle: the shell's icon and the one GetHicon
                // made are destroyed here, with the bitmaps between them.
                Win32.DestroyIcon(shinfo.hIcon);
                Win32.DestroyIcon(newIcon.Handle);
                bitmap.Dispose();
                resized.Dispose();
                resizedBitmap.Dispose();

                var source = new IconBitmapDecoder(stream, BitmapCreateOptions.None, BitmapCacheOption.None).Frames.FirstOrDefault();
                // Freezing makes the frame read-only and usable from any thread. The static cache
                // hands this one object to every file with the same extension.
                source.Freeze();
                _icons.Add(extension, source);

                return source;
            }
            catch
            {
                return null;
            }
        }

        private class Win32
        {
            public const uint SHGFI_ICON = 0x100;
            public const uint SHGFI_LARGEICON = 0x0;    // 'Large icon
            public const uint SHGFI_SMALLICON = 0x1;    // 'Small icon

            [DllImport("shell32.dll")]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        /// <summary>
        /// Mirrors the shell's SHFILEINFO layout. The two strings are marshalled inline at 260 and
        /// 80 characters, so Marshal.SizeOf gives the size passed to SHGetFileInfo.
        /// </summary>
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        #endregion

        #region ICloneable

        /// <summary>
        /// The copy starts unselected and has no Parent, so it adds nothing to any folder's
        /// selected count until a folder takes it in.
        /// </summary>
        public object Clone()
        {
            return new FileInfo(this.IsFake)
            {
                Caption = this.Caption,
                Date = this.Date,
                DateCreated = this.DateCreated,
                IsSelected = false,
                Path = this.Path,
                Properties = this.Properties,
                Type = this.Type,
                Size = this.Size
            };
        }

        #endregion

        /// <summary>
        /// Changes only the flag and notifies IsSelected and Count. Unlike the IsSelected setter,
        /// it neither adjusts the parent's count nor calls UpdateState, so the caller must set the
        /// folder's SubFilesCount itself, as DeselectAll and DeselectAllFiles do.
        /// </summary>
        public void Deselect()
        {
            _isSelected = false;
            this.RaisePropertyChanged(() => this.IsSelected);
            this.RaisePropertyChanged(() => this.Count);
        }

        /// <summary>
        /// Same as Deselect in the other direction; SelectAllFiles sets the folder's file count
        /// after calling it on every file.
        /// </summary>
        public void Select()
        {
            _isSelected = true;
            this.RaisePropertyChanged(() => this.IsSelected);
            this.RaisePropertyChanged(() => this.Count);
        }
    }
}
