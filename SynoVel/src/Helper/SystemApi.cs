/*
 * Imports user32's GetDesktopWindow, which returns the handle of the desktop window.
 */
using System;
using System.Runtime.InteropServices;

namespace SynoVel.Helper
{
    static class SystemApi
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();
    }
}
