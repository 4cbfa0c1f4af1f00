using System;
using ShredderComInterop.Undeleter;

namespace ShredderUIWpf.Common.Model
{
    /// <summary>
    /// One deleted file that the scan found. The public properties are sorted by name through
    /// reflection, so each has a type that compares with itself.
    /// </summary>
    public class FileInfoToRecover
    {
        public FileInfoToRecover(FileRecord record)
        {
            Name = record.Name;
            Path = record.Path;
            Size = record.Size;
            DateModified = record.DateModified ?? DateTime.MinValue;
            RecoverQuality = record.RecoverQuality;
            RecoverStatus = ToRecoverStatus(record.RecoverQuality);
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public long Size { get; private set; }

        public DateTime DateModified { get; private set; }

        public long RecoverQuality { get; private set; }

        public RecoverStatus RecoverStatus { get; private set; }

        public ExtensionType ExtensionType { get; set; }

        /// <summary>
        /// Reads the quality as a percentage of the file that can still be read back.
        /// </summary>
        private static RecoverStatus ToRecoverStatus(long quality)
        {
            if (quality <= 0)
                return RecoverStatus.Unrecoverable;
            if (quality >= 75)
                return RecoverStatus.Excellent;
            if (quality >= 50)
                return RecoverStatus.Good;
            if (quality >= 25)
                return RecoverStatus.Poor;
            return RecoverStatus.Bad;
        }
    }
}
