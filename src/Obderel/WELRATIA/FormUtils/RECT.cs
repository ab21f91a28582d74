using System.Runtime.InteropServices;

namespace Obderel.WELRATIA.FormUtils
{
    /// <summary>
    /// Sequential layout keeps the Win32 RECT field order when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
