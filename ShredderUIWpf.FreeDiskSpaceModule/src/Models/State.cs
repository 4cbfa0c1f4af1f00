/*
 * Names the states a disk item can hold during free-space shredding.
 */
namespace ShredderUIWpf.FreeDiskSpaceModule.Models {
    public enum State {
        None,
        ToShredding,
        Shredding,
        Fail,
        FileSystemNotSupport,
        Unmounted,
        AbortedUnmounted,
        Stopped,
        Done
    }
}
