using System;
using System.Runtime.InteropServices;

namespace Studio.Projects.ALBEVO.Cacadu.BL
{
    /// <summary>
    /// Funkcje GDI używane do przechwycenia obrazu okna.
    /// </summary>
    public class WinAPI
    {
        public const int SRCCOPY = 0x00CC0020;

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
    }
}
