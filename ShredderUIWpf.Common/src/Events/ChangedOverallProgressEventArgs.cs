/*
 * Payload for progress updates that holds the current file, method name, optional progress and
 * estimated time, counts of selected disks, files or folders, and a re-run flag. The disk-count
 * constructor delegates to the file/folder constructor, so an instance built by either one carries
 * only one kind of count. The other counts stay null unless a caller sets them later through the
 * public setters.
 */
using System;

namespace ShredderUIWpf.Common.Events
{
    public class ChangedOverallProgressEventArgs
    {
        /// <summary>
        /// Chains with null file and folder counts, then sets DisksSelected; for example, progress
        /// 0.5 and disksSelected 2 give Progress 0.5, DisksSelected 2, and null FilesSelected and
        /// FoldersSelected.
        /// </summary>
        public ChangedOverallProgressEventArgs(string currentFile, double progress, TimeSpan? estimatedTime, int? disksSelected, string methodName, bool isNeedReRun)
            : this(currentFile, progress, estimatedTime, null, null, methodName, isNeedReRun)
        {
            DisksSelected = disksSelected;
        }

        public ChangedOverallProgressEventArgs(string currentFile, double? progress, TimeSpan? estimatedTime, int? filesSelected, int? foldersSelected, string methodName, bool isNeedReRun)
        {
            // A null progress leaves Progress at its default null.
            if (progress.HasValue)
                Progress = progress.Value;
            EstimatedTime = estimatedTime;
            FoldersSelected = foldersSelected;
            FilesSelected = filesSelected;
            MethodName = methodName;
            CurrentFile = currentFile;
            IsNeedReRun = isNeedReRun;
        }

        public string CurrentFile { get; set; }

        public string MethodName { get; set; }

        /// <summary>
        /// Only the disk-count constructor assigns this; the other constructor leaves it null.
        /// </summary>
        public int? DisksSelected { get; set; }

        public int? FoldersSelected { get; set; }

        public int? FilesSelected { get; set; }

        public double? Progress { get; set; }

        public TimeSpan? EstimatedTime { get; set; }

        public bool IsNeedReRun { get; set; }
    }
}
