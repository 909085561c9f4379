/*
 * Declares two stdcall imports from HWControl.dll, along with the Rect struct and ImageCutMode
 * enum that go with them. Both imports take a parent window handle, pen width and pen colour, and
 * return an int. The bitmap pointer and the rectangle are passed by ref, so the native call can
 * overwrite them.
 */
using System;
using System.Runtime.InteropServices;

namespace SynoVel.Helper
{
    [ComVisible(false)]
    static class HwControlApi
    {
        // old api
        [DllImport("HWControl.dll", CallingConvention= CallingConvention.StdCall)]
        public static extern int AddHandWrite(IntPtr hParentWindow, int penWidth,int penColor, ref IntPtr bitmapBuffer, ref Rect rect);

        //new api
        [DllImport("HWControl.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int AddHandWritePop(IntPtr hParentWindow, int penWidth, int penColor, int pageMode, int windowWidth, int windowHeight, ref IntPtr bitmapBuffer, ref Rect rect);
    }

    /// <summary>
    /// Explicit offsets give a 16-byte layout of four consecutive 32-bit ints, in the same order as
    /// a Win32 RECT.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    struct Rect
    {
        [FieldOffset(0)]
        public int Left;
        [FieldOffset(4)]
        public int Top;
        [FieldOffset(8)]
        public int Right;
        [FieldOffset(12)]
        public int Bottom;
    }

    [ComVisible(false)]
    public enum ImageCutMode
    {
        TopFirst,LeftFirst,BottomFirst,RightFirst
    }

}
