/*
 * Value type pairing a disk path with its size, copied on assignment.
 */
namespace ShredderComInterop.Undeleter
{
    public struct Disk
    {
        public string Path { get; set; }

        public long Size { get; set; }
    }
}
