/*
 * Lists the two scanning requests, start and stop, in that order.
 */
namespace ShredderUIWpf.Common.Events
{
    public enum ScanningRequestState
    {
        Start,
        Stop
    }

}
