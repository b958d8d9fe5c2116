/*
 * Declares native functions from user32.dll for getting the desktop window, getting and releasing
 * a window's device context and reading a window's bounds.
 */
using System;
using System.Runtime.InteropServices;

namespace GallaVia
{
    public class User32
    {
        /// <summary>
        /// Sequential layout keeps the four ints in the order the native RECT expects: left, top,
        /// right and bottom.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);
        
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);
    }
}
