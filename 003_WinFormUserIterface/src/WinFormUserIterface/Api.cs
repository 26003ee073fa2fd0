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
        /// Module handle is kept as int, so it is only valid where the handle fits in 32 bits.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(int hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(int hModule);
    }
}
