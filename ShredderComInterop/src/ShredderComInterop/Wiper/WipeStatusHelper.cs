namespace ShredderComInterop.Wiper
{
    public static class WipeStatusHelper
    {
        /// <summary>
        /// True for every status that leaves the item not wiped: all but the waiting, running,
        /// paused, resumed and processed ones.
        /// </summary>
        public static bool IsFailed(WipeStatus status)
        {
            switch (status)
            {
                case WipeStatus.Unknown:
                case WipeStatus.WaitingForProcessing:
                case WipeStatus.Processed:
                case WipeStatus.Paused:
                case WipeStatus.Resumed:
                    return false;
                default:
                    return true;
            }
        }
    }
}
