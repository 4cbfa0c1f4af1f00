// Stands in for the native wipe engine's interface (ShredderCOM.net), which cannot be had: the
// members that ShredderComInterop calls to give the engine a method's passes.
namespace ShredderCOM.net
{
    public interface IShredder
    {
        /// <summary>
        /// Adds a pass of random bytes.
        /// </summary>
        ShredderResult AddRandomSequenceStep();

        /// <summary>
        /// Adds a pass that repeats the pattern over the whole length; an empty pattern is refused.
        /// </summary>
        ShredderResult AddPatternStep(byte[] pattern);
    }
}
