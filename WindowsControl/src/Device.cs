/*
 * Reads and sets the display's power state through coredll, using escape calls on the screen's
 * device context. Each accessor gets the screen DC with a zero window handle and makes one
 * ExtEscape call that carries a VideoPowerManagement struct. It then releases the DC.
 */
using System;
using System.Runtime.InteropServices;

namespace WindowsControl
{
    public static class Device
    {
        #region Extern Methods
        [DllImport("coredll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("coredll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("coredll")]
        private static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput,
          ref VideoPowerManagement vpm, int Zero, IntPtr Empty);

        // Extern method for getting the power state
        [DllImport("coredll")]
        private static extern int ExtEscape(IntPtr hdc, int nEscape, int Zero,
                      IntPtr Empty, int cbinput, ref VideoPowerManagement vpm);
        #endregion

        #region PowerControl members
        // For power control
        private const int SETPOWERMANAGEMENT = 0x1803;
        private const int GETPOWERMANAGEMENT = 0x1804;

        // Results from/input to ext escape calls
        private struct VideoPowerManagement
        {
            /// <summary>
            /// Length holds the byte size that the setter sends as the input size.
            /// </summary>
            public int Length;
            public int DPMSVersion;
            public VideoPowerState PowerState;
        }

        public static VideoPowerState VideoPowerState
        {
            get
            {
                // Get Device Context
                IntPtr hdc = GetDC(IntPtr.Zero);
                VideoPowerManagement vpm = new VideoPowerManagement();
                // This escape sends no input and receives vpm as its 12-byte output. If the call
                // fills nothing, the zeroed struct's default PowerState is returned.
                ExtEscape(hdc, GETPOWERMANAGEMENT,
                        0, IntPtr.Zero, 12, ref vpm);
                // The DC is released with the same zero handle it was obtained with.
                ReleaseDC(IntPtr.Zero, hdc);
                return vpm.PowerState;
            }
            set
            {
                // Get Device Context
                IntPtr hdc = GetDC(IntPtr.Zero);
                VideoPowerManagement vpm = new VideoPowerManagement();
                // 0xc is 12, the same size the getter passes for its output.
                vpm.Length = 0xc;
                vpm.DPMSVersion = 1;
                vpm.PowerState = value;
                ExtEscape(hdc, SETPOWERMANAGEMENT,
                        vpm.Length, ref vpm, 0, IntPtr.Zero);
                ReleaseDC(IntPtr.Zero, hdc);
            }
        }

        #endregion
    }
}
