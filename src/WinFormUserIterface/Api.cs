namespace WinFormUserIterface
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kernel32 imports used to load a native library and call an export by name.
    /// </summary>
    internal class Api
    {
        /// <summary>
        /// Module handle is kept as IntPtr, so it stays whole in a 64-bit process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
