/*
 * Builds the fixed list of built-in methods, each a resource name and description with an ordered
 * array of passes, where a pass is a byte pattern or null for random data. GetMethods makes new
 * instances on every call, and Setup walks one method's array in order, turning each pass into an
 * engine step.
 */
using System.Collections.Generic;
using System.Linq;
using ShredderCOM.net;
using ShredderComInterop.Misc;
using ShredderComInterop.Properties;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// A built-in method: the passes of a published standard. A null pass is random data.
    /// </summary>
    public class StandartWipeMethod : WipeMethod
    {
        /// <summary>
        /// A const of array type can only be null; because it is typed byte[], a lone RandomPass
        /// argument goes into the params array as one null pass instead of making the array itself
        /// null.
        /// </summary>
        private const byte[] RandomPass = null;

        private readonly string _name;

        private readonly string _description;

        private readonly byte[][] _passes;

        private StandartWipeMethod(string name, string description, params byte[][] passes)
        {
            _name = name;
            _description = description;
            _passes = passes;
        }

        public override string Name
        {
            get { return _name; }
        }

        public override string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Steps are added in array order; a pattern the engine refuses throws
        /// InvalidOperationException through HandleErrorResult, and the passes already added stay
        /// in the engine.
        /// </summary>
        public override void Setup(IShredder shredder)
        {
            foreach (var pass in _passes)
            {
                if (pass == RandomPass)
                {
                    shredder.AddRandomSequenceStep();
                }
                else
                {
                    ExceptionHelper.HandleErrorResult(shredder.AddPatternStep(pass));
                }
            }
        }

        public static IEnumerable<StandartWipeMethod> GetMethods()
        {
            byte[] zeros = { 0x00 }, ones = { 0xFF }, character = { 0x55 }, complement = { 0xAA };
            // Also the base of the ECE method, which joins it, one more random pass and it again:
            // 0x55, 0xAA, random, random, 0x55, 0xAA, random, seven passes.
            byte[][] dodE = { character, complement, RandomPass };
            return new[]
            {
                new StandartWipeMethod(Resources.WipeWithZero, Resources.WipeWithZeroDescription, zeros),
                new StandartWipeMethod(Resources.WipeWithRandom, Resources.WipeWithRandomDescription, RandomPass),
                new StandartWipeMethod(Resources.USDoD5220_22_M_E, Resources.USDoD5220_22_M_EDescription, dodE),
                new StandartWipeMethod(Resources.USDoD5220_22_M_ECE, Resources.USDoD5220_22_M_ECEDescription, dodE.Concat(new[] { RandomPass }).Concat(dodE).ToArray()),
                new StandartWipeMethod(Resources.USDoD5220_22_M_3, Resources.USDoD5220_22_M_3Description, zeros, ones, RandomPass),
                new StandartWipeMethod(Resources.USDoD5200_28_STD_7, Resources.USDoD5200_28_STD_7Description, zeros, ones, RandomPass, new byte[] { 0x96 }, zeros, ones, RandomPass),
                new StandartWipeMethod(Resources.USAirForce5020, Resources.USAirForce5020Description, zeros, ones, RandomPass),
                new StandartWipeMethod(Resources.USArmyAR380_19, Resources.USArmyAR380_19Description, RandomPass, character, complement),
                new StandartWipeMethod(Resources.GermanVSITR, Resources.GermanVSITRDescription, zeros, ones, zeros, ones, zeros, ones, complement),
                new StandartWipeMethod(Resources.RussianGOST_P50739_95, Resources.RussianGOST_P50739_95Description, zeros, RandomPass),
                new StandartWipeMethod(Resources.ITSG2006, Resources.ITSG2006Description, zeros, ones, RandomPass),
                new StandartWipeMethod(Resources.BruceSchneier, Resources.BruceSchneierDescription, ones, zeros, RandomPass, RandomPass, RandomPass, RandomPass, RandomPass),
                new StandartWipeMethod(Resources.PeterGutmann, Resources.PeterGutmannDescription, Gutmann())
            };
        }

        /// <summary>
        /// Four random passes, the 27 fixed patterns of Gutmann's paper, four random passes.
        /// </summary>
        private static byte[][] Gutmann()
        {
            byte[] a = { 0x92, 0x49, 0x24 }, b = { 0x49, 0x24, 0x92 }, c = { 0x24, 0x92, 0x49 };
            // u * 0x11 for u from 0 to 15 gives the sixteen one-byte patterns 0x00, 0x11, 0x22 up
            // to 0xFF.
            var single = Enumerable.Range(0, 16).Select(u => new[] { (byte)(u * 0x11) });
            // Totals 4 random + 2 one-byte + 3 three-byte + 16 + 6 three-byte + 4 random = 35
            // passes; a, b and c appear twice as the same array instances.
            return new[] { RandomPass, RandomPass, RandomPass, RandomPass, new byte[] { 0x55 }, new byte[] { 0xAA }, a, b, c }
                .Concat(single)
                .Concat(new[] { a, b, c, new byte[] { 0x6D, 0xB6, 0xDB }, new byte[] { 0xB6, 0xDB, 0x6D }, new byte[] { 0xDB, 0x6D, 0xB6 }, RandomPass, RandomPass, RandomPass, RandomPass })
                .ToArray();
        }
    }
}
