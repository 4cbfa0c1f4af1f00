/*
 * Two license states, a trial one and an accepted one.
 */
namespace ShredderComInterop.Wiper
{
    public enum LicenseState
    {
        Trial,
        Accepted
    }
}
