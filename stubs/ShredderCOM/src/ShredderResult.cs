// Stands in for the native wipe engine's result codes (ShredderCOM.net).
namespace ShredderCOM.net
{
    public enum ShredderResult
    {
        Ok = 0,
        InvalidArgument,
        NotFound,
        Locked,
        AccessDenied,
        Unmounted,
        Stopped,
        TrialLimit,
        BadKey,
        Failed
    }
}
