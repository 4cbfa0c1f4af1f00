using System;
using System.Runtime.InteropServices;

namespace CSUACSelfElevation
{
	/// <summary>
	/// The advapi32 and kernel32 calls that read the elevation of this process's token.
	/// </summary>
	static class NativeMethods
	{
		public const UInt32 TOKEN_QUERY = 0x0008;

		/// <summary>
		/// TOKEN_INFORMATION_CLASS.TokenElevation, answered with a TOKEN_ELEVATION.
		/// </summary>
		public const Int32 TokenElevation = 20;

		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool OpenProcessToken(IntPtr processHandle, UInt32 desiredAccess, out IntPtr tokenHandle);

		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetTokenInformation(IntPtr tokenHandle, Int32 tokenInformationClass, IntPtr tokenInformation, Int32 tokenInformationLength, out Int32 returnLength);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseHandle(IntPtr handle);
	}
}
