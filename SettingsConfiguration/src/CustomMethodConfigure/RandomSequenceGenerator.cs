using System.Collections.Generic;
using System.Security.Cryptography;
using SettingsConfiguration.MethodConfigure;

namespace SettingsConfiguration.CustomMethodConfigure
{
	/// <summary>
	/// Random material for the custom-method editor: a list of passes, each a random pass or a
	/// one-byte random pattern, and random bytes for a pattern.
	/// </summary>
	public static class RandomSequenceGenerator
	{
		private static readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

		public static IEnumerable<WipeStep> GenerateRandomSequence(int count)
		{
			var steps = new List<WipeStep>();
			var choice = new byte[2];
			for (var i = 0; i < count; i++)
			{
				GenerateBytes(choice);
				if ((choice[0] & 1) == 0)
					steps.Add(new RandomSequenceWipeStep());
				else
					steps.Add(new PatternWipeStep { Pattern = new[] { choice[1] } });
			}
			return steps;
		}

		public static void GenerateBytes(byte[] buffer)
		{
			lock (_random)
			{
				_random.GetBytes(buffer);
			}
		}
	}
}
