namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Windows touch input (WM_TOUCH) from user32.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Sequential layout so the managed fields line up with the native structure. The IntPtr
        /// fields make its size differ between 32- and 64-bit processes, so cbSize must be computed
        /// with Marshal.SizeOf rather than fixed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TOUCHINPUT
        {
            public int x;
            public int y;
            public IntPtr hSource;
            public int dwID;
            public int dwFlags;
            public int dwMask;
            public int dwTime;
            public IntPtr dwExtraInfo;
            public int cxContact;
            public int cyContact;
        }

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);

        [DllImport("user32")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [In, Out] TOUCHINPUT[] pInputs, int cbSize);

        [DllImport("user32")]
        public static extern void CloseTouchInputHandle(IntPtr lParam);
    }
}
