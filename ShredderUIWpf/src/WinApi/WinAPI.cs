/*
 * Wraps three user32 tasks: finding the taskbar's notification area, flashing a WPF window, and
 * stopping that flash. GetTrayRectangle looks up Shell_TrayWnd and then its TrayNotifyWnd child,
 * and converts that window's screen rectangle to a System.Drawing.Rectangle. FlashWindow and
 * StopFlashingWindow are extension methods, and both go through Flash, which fills a FLASHWINFO
 * for FlashWindowEx.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ShredderUIWpf.WinApi
{
	/// <summary>
	/// The taskbar's notification area and window flashing, through user32.
	/// </summary>
	public static class WinAPI
	{
		private const uint FLASHW_STOP = 0;
		private const uint FLASHW_ALL = 3;

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct FLASHWINFO
		{
			public uint cbSize;
			public IntPtr hwnd;
			public uint dwFlags;
			public uint uCount;
			public uint dwTimeout;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string className, string windowName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);

		[DllImport("user32.dll")]
		private static extern bool FlashWindowEx(ref FLASHWINFO info);

		public static System.Drawing.Rectangle GetTrayRectangle()
		{
			IntPtr tray = FindWindowEx(FindWindow("Shell_TrayWnd", null), IntPtr.Zero, "TrayNotifyWnd", null);
			RECT rect;
			// Returns Rectangle.Empty when the tray window is not found or its rectangle cannot be
			// read.
			if (tray == IntPtr.Zero || !GetWindowRect(tray, out rect))
				return System.Drawing.Rectangle.Empty;
			return System.Drawing.Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
		}

		public static bool FlashWindow(this Window window, uint count)
		{
			return Flash(window, FLASHW_ALL, count);
		}

		public static bool StopFlashingWindow(this Window window)
		{
			return Flash(window, FLASHW_STOP, 0);
		}

		private static bool Flash(Window window, uint flags, uint count)
		{
			var info = new FLASHWINFO
			{
				hwnd = new WindowInteropHelper(window).Handle,
				dwFlags = flags,
				uCount = count
			};
			// FlashWindowEx requires cbSize to hold the struct's marshalled size, so it is set
			// once the struct exists; dwTimeout stays 0, which selects the default blink rate.
			info.cbSize = (uint)Marshal.SizeOf(info);
			return FlashWindowEx(ref info);
		}
	}
}
