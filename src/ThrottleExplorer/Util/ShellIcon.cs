using System;
using System.Runtime.InteropServices;
using InTheHand.Net;

namespace ThrottleExplorer.Util
{
    public class ShellIcon
    {
        /// <summary>
        /// Frees an icon handle returned by SHGetFileInfo.
        /// </summary>
        [DllImport("coredll", EntryPoint = "DestroyIcon")]
        public static extern bool DestroyIcon(IntPtr hIcon);
        public class Win32
        {
            /// <summary>
            /// SHGFI_LARGEICON is 0, so it only marks intent; leaving SHGFI_SMALLICON unset is what
            /// yields the large icon.
            /// </summary>
            public const uint
           SHGFI_ICON = 0x100,      // get icon
           SHGFI_LARGEICON = 0x0,   // get large icon
           SHGFI_SMALLICON = 0x1;

            [DllImport("coredll.dll")]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
        }

        /// <summary>
        /// Field order and the fixed string sizes (260 and 80 characters) must match the native
        /// SHFILEINFO layout, or the marshalled size and offsets break.
        /// </summary>
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };
        /// <summary>
        /// Get small icon ( this could leak memory , remember to use with care )
        /// </summary>
        public static System.Drawing.Icon GetSmallIcon(string fileName)
        {
            IntPtr hImgSmall;
            SHFILEINFO shinfo = new SHFILEINFO();
            hImgSmall = Win32.SHGetFileInfo(fileName, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
            // A failed lookup leaves no icon handle, so there is no icon to give.
            if (hImgSmall == IntPtr.Zero) return null;
            // The clone is the returned copy; the native handle is destroyed right after.
            System.Drawing.Icon imageIcon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
            DestroyIcon(shinfo.hIcon);
            return imageIcon;
        }
        /// <summary>
        /// Get large icon ( this could leak memory , remember to use with care )
        /// </summary>
        public static System.Drawing.Icon GetLargeIcon(string fileName)
        {
            IntPtr hImgLarge;
            SHFILEINFO shinfo = new SHFILEINFO();
            hImgLarge = Win32.SHGetFileInfo(fileName, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), Win32.SHGFI_ICON | Win32.SHGFI_LARGEICON);
            if (hImgLarge == IntPtr.Zero) return null;
            System.Drawing.Icon imageIcon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
            DestroyIcon(shinfo.hIcon);
            return imageIcon;
        }
    }
}
