using System;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// One progress report of a wipe operation; a new one is made for each report.
    /// </summary>
    public class Progress
    {
        public FileProgress FileProgress { get; set; }

        public StepProgress StepProgress { get; set; }

        public OverallProgress OverallProgress { get; set; }

        public bool IsFailed
        {
            get { return WipeStatusHelper.IsFailed(FileProgress.StatusCode); }
        }
    }

    public class FileProgress
    {
        /// <summary>
        /// Index of the item in the array the operation was given.
        /// </summary>
        public int CurrentNumber { get; set; }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public double CurrentProgress { get; set; }

        public WipeStatus StatusCode { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class StepProgress
    {
        /// <summary>
        /// The pass being written, from 1.
        /// </summary>
        public int Step { get; set; }

        public int Steps { get; set; }
    }

    public class OverallProgress
    {
        /// <summary>
        /// 0 to 100 over all the items.
        /// </summary>
        public double CurrentProgress { get; set; }

        public TimeSpan? EstimatedTime { get; set; }
    }
}
