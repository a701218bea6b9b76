/*
 * Windows CE coredll.dll imports that send all mouse input to one window and then end that
 * capture.
 */
using System;
using System.Runtime.InteropServices;

namespace ThrottleExplorer
{
    abstract class APIs
    {
        [DllImport("coredll.dll")]
        public static extern IntPtr SetCapture(IntPtr hWnd);

        [DllImport("coredll.dll")]
        public static extern IntPtr ReleaseCapture();
    }
}
