/*
 * Gives a folder's progress as shredded over selected bytes, unless SetProcess has fixed a value,
 * which then wins from that point on. Changes to either size raise the Process notification, not
 * their own.
 */
using log4net;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;

namespace ShredderUIWpf.FilesShreddingProgressModule.Model
{
    public class ExtendedFolderInfo : ExtendedDiskPiece
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(ExtendedFolderInfo));
        /// <summary>
        /// Raised by ExtendedFileInfo as its files progress.
        /// </summary>
        private long _shreddedSize;
        private long _selectedSize;

        private double? _process;
        public override double Process
        {
            get
            {
                if (_process.HasValue) {
                    return _process.Value;
                }

                if (SelectedSize != 0) {
                    // For example, 300 of 1200 bytes gives 25.0; with nothing selected the result
                    // is 0 instead of NaN or infinity.
                    return 100.0 * ShreddedSize / SelectedSize;
                }

                return 0;
            }
            set
            {
                // The assigned value is discarded; only the notification is raised.
                RaisePropertyChanged(() => Process);
            }
        }

        public void SetProcess(double process)
        {
            _process = process;
            RaisePropertyChanged(() => Process);
        }

        public override long ShreddedSize
        {
            get { return _shreddedSize; }
            set
            {
                _shreddedSize = value;
                RaisePropertyChanged(() => Process);
            }
        }

        public override long SelectedSize
        {
            get { return _selectedSize; }
            set
            {
                _selectedSize = value;
                RaisePropertyChanged(() => Process);
            }
        }
    }
}
