// Stands in for the native wipe engine's licence check (ShredderCOM.net). The licence is never
// registered and every key is refused. A trial profile may make TrialAllowance wipe runs; the runs
// are counted in a file of the user's profile, and past the allowance every wipe ends with
// ShredderResult.TrialLimit.
namespace ShredderCOM.net
{
    using System;
    using System.IO;

    public static class Licensing
    {
        /// <summary>
        /// Wipe runs allowed to an unregistered profile.
        /// </summary>
        public const int TrialAllowance = 10;

        /// <summary>
        /// Activation with a key: this stand-in refuses every key.
        /// </summary>
        public static ShredderResult Register(string key)
        {
            return ShredderResult.BadKey;
        }

        /// <summary>
        /// Counts one run for this profile; false once the allowance is used up (the count then
        /// stays at the allowance).
        /// </summary>
        internal static bool UseTrialRun(out int used)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ShredderCOM", "trial");
            used = File.Exists(file) ? int.Parse(File.ReadAllText(file)) : 0;
            if (used >= TrialAllowance)
            {
                return false;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, (++used).ToString());
            return true;
        }
    }
}
