using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using CSUACSelfElevation;

namespace ShredderUIWpf.Common.Helpers
{
    /// <summary>
    /// Tells how the process runs under User Account Control. Windows only; a failed call throws
    /// Win32Exception.
    /// </summary>
    public static class UserAccountControlHelper
    {
        /// <summary>
        /// True when the process token is elevated.
        /// </summary>
        public static bool IsProcessElevated()
        {
            IntPtr token;
            if (!NativeMethods.OpenProcessToken(Process.GetCurrentProcess().Handle, NativeMethods.TOKEN_QUERY, out token))
                throw new Win32Exception();

            int size = Marshal.SizeOf(typeof(TOKEN_ELEVATION));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                if (!NativeMethods.GetTokenInformation(token, NativeMethods.TokenElevation, buffer, size, out size))
                    throw new Win32Exception();
                var elevation = (TOKEN_ELEVATION)Marshal.PtrToStructure(buffer, typeof(TOKEN_ELEVATION));
                return elevation.TokenIsElevated != 0;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                NativeMethods.CloseHandle(token);
            }
        }

        /// <summary>
        /// True when the user the process runs as is in the Administrators group.
        /// </summary>
        public static bool IsRunAsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
