/*
 * Scales pixel and font sizes by the effective DPI of the monitor that shows a window, using the
 * Win32 monitor and shcore DPI calls. Both public methods find the window's monitor, fall back to
 * the primary one, and read that monitor's vertical DPI.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BaseLibrary.GuiClasses
{
    internal static class DpiUtils
    {
        public const int USER_DEFAULT_SCREEN_DPI = 96;

        private const UInt32 MONITOR_DEFAULTTONULL = 0x00000000;
        private const UInt32 MONITOR_DEFAULTTOPRIMARY = 0x00000001;
        private const UInt32 MONITOR_DEFAULTTONEAREST = 0x00000002;

        private enum MONITOR_DPI_TYPE : int
        {
            MDT_EFFECTIVE_DPI = 0,
            MDT_ANGULAR_DPI = 1,
            MDT_RAW_DPI = 2,
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(Point pt, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern IntPtr GetDpiForMonitor(IntPtr hMonitor, MONITOR_DPI_TYPE dpiType, out uint dpiX, out uint dpiY);

        public static int Scale(IntPtr hwnd, int value)
        {
            var dpi = GetWindowDpi(hwnd);
            return DpiUtils.MulDiv(value, dpi, USER_DEFAULT_SCREEN_DPI);
        }

        /// <summary>
        /// Scales relative to the primary monitor's DPI rather than 96, e.g. 9 at window DPI 144
        /// and primary DPI 96 gives 13.5.
        /// </summary>
        public static float ScaleGdiplusFontSize(IntPtr hwnd, float emSize)
        {
            // The point (0,0) lies on the primary monitor, and the flag returns that monitor in
            // any case.
            var primaryDpi = GetMonitorDpi(DpiUtils.MonitorFromPoint(new System.Drawing.Point(0, 0), DpiUtils.MONITOR_DEFAULTTOPRIMARY));
            var windowDpi = GetMonitorDpi(DpiUtils.MonitorFromWindow(hwnd, DpiUtils.MONITOR_DEFAULTTOPRIMARY));
            return emSize * windowDpi / primaryDpi;
        }

        private static int GetMonitorDpi(IntPtr hMonitor)
        {
            uint dpiX, dpiY;
            GetDpiForMonitor(hMonitor, MONITOR_DPI_TYPE.MDT_EFFECTIVE_DPI, out dpiX, out dpiY);
            return (int)dpiY;
        }

        private static int GetWindowDpi(IntPtr hwnd)
        {
            return GetMonitorDpi(MonitorFromWindow(hwnd, MONITOR_DEFAULTTOPRIMARY));
        }

        /// <summary>
        /// Widens to long so the product cannot overflow, and adds half the denominator to round to
        /// the nearest value: 7 at 120 DPI gives (840 + 48) / 96 = 9.
        /// </summary>
        private static int MulDiv(int number, int numerator, int denominator)
        {
            return (int)((((long)number) * numerator + (denominator >> 1)) / denominator);
        }
    }
}
