// Stand-in for the gdi32.dll functions that the parts call (Mono has no gdi32): each does its work with
// System.Drawing.
using System;
using System.Drawing;

namespace Stubs
{
    public static class Gdi32
    {
        public const int LOGPIXELSX = 88;
        public const int LOGPIXELSY = 90;

        /// <summary>LOGPIXELSX and LOGPIXELSY: the DPI that System.Drawing reports for the device context;
        /// any other index gives 0, as GDI does for an index it doesn't know.</summary>
        public static int GetDeviceCaps(IntPtr hdc, int index)
        {
            using (Graphics graphics = Graphics.FromHdc(hdc))
            {
                switch (index)
                {
                    case LOGPIXELSX: return (int)Math.Round(graphics.DpiX);
                    case LOGPIXELSY: return (int)Math.Round(graphics.DpiY);
                    default: return 0;
                }
            }
        }
    }
}
