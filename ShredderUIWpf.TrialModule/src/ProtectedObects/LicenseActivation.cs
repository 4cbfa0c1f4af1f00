using ShredderCOM.net;

namespace ShredderUIWpf.TrialModule.ProtectedObects
{
	/// <summary>
	/// Activation of the licence. The engine alone decides whether a key is good; nothing here
	/// accepts a key by itself.
	/// </summary>
	public static class LicenseActivation
	{
		public static bool Activate(string key)
		{
			return Licensing.Register(key) == ShredderResult.Ok;
		}
	}
}
