using System;
using System.Runtime.InteropServices;

namespace Obderel.WELRATIA
{
    public static class Win32API
    {
        /// <summary>
        /// Callers must keep the delegate passed as lpfn referenced while the hook is installed, or
        /// the garbage collector may free it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, MainForm.HookProc lpfn, nint hInstance, int threadID);
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);
        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, nint lParam);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern nint GetModuleHandle(string lpModuleName);
    }
}
