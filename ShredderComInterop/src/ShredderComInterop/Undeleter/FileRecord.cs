/*
 * Mutable data holder for one file entry found on a disk, carrying its location, size and
 * modification time together with flags and a recovery quality score.
 */
namespace ShredderComInterop.Undeleter
{
    using System;

    public class FileRecord
    {
        /// <summary>
        /// Nullable, so a record can exist without a known modification time.
        /// </summary>
        public DateTime? DateModified { get; set; }

        public int MftIndex { get; set; }

        public bool Selected { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public bool Resident { get; set; }

        public long Size { get; set; }

        public long RecoverQuality { get; set; }
    }
}
