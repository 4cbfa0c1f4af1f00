/*
 * Null guards that throw ArgumentNullException or return the value unchanged, so checks fit inside
 * assignments.
 */
using System;

namespace Shredder.Misc {
	internal static class Verify {

		public static T CheckNull<T>(T variable) where T : class {
			return CheckNull(variable, typeof(T).FullName);
		}

		public static T CheckNull<T>(T variable, string name) where T : class {
			if (variable == null)
				throw new ArgumentNullException(name);
			return variable;
		}
	}
}
