/*
 * Holds an off-screen 32-bit image with a device context and paints it onto another DC, either
 * alpha-blended or copied straight. The constructor picks the backing store by Mode: Native takes
 * the DC of a Png object, while Managed takes a Bitmap whose Graphics supplies the HDC. Normalize
 * and ClearRect rewrite alpha in place, through native library calls in Native mode or by locking
 * the bitmap and editing its bytes in Managed mode. The constructor, Paint, Normalize, ClearRect
 * and Dispose each lock the instance, so these calls from different threads run one at a time.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;

namespace ThrottleExplorer.Util.Images {
    public class BM_Buffer : PooledBuffer{
        /// <summary>
        /// Windows CE AlphaBlend, which Paint uses when the buffer is marked transparent.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "AlphaBlend")]
        private static extern int AlphaBlend(
            IntPtr hdcDest,
            int xDest,
            int yDest,
            int cxDest,
            int cyDest,
            IntPtr hdcSrc,
            int xSrc,
            int ySrc,
            int cxSrc,
            int cySrc,
            BM_Buffer.BLENDFUNCTION blendFunction
        );

        [DllImport("coredll", EntryPoint = "BitBlt")]
        public static extern int BitBlt(IntPtr hdcDest, int xDest,
          int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc,
          int ROP2);

        /// <summary>
        /// Native counterpart of the managed alpha fix in Normalize; it acts on the Png's PNGINFO
        /// struct by reference.
        /// </summary>
        [DllImport("graphics_texplorer.dll", EntryPoint = "NormalizePng")]
        private static extern bool NormalizePng(
            ref PngPool.PngPoolElement.PNGINFO png
        );
        /// <summary>
        /// Native counterpart of the managed branch of the ClearRect method below, for the given
        /// rectangle of the PNGINFO.
        /// </summary>
        [DllImport("graphics_texplorer.dll", EntryPoint = "ClearRect")]
        private static extern bool ClearRect(
            ref PngPool.PngPoolElement.PNGINFO png,
            int X,
            int Y,
            int Width,
            int Height
        );

        [StructLayout(LayoutKind.Sequential)]
        private class BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
            public int colors;
        }

        private const int AC_SRC_OVER = 0;
        private const int AC_SRC_ALPHA = 1;


        private const int BI_RGB = 0;
        private const int DIB_RGB_COLORS = 0;   // color table in RGBs
        private const int SRCCOPY = 0x00CC0020; /* dest = source                   */


        [StructLayout(LayoutKind.Sequential)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;

        }

        /// <summary>
        /// Pixel size of the buffer; Paint always copies this whole area.
        /// </summary>
        public int Width;
        public int Height;
        public GraphicsWrapper g;
        /// <summary>
        /// Device context that Paint blits from. The constructor sets it once for either mode.
        /// </summary>
        private IntPtr hDC;

        /// <summary>
        /// Uses Native mode by default.
        /// </summary>
        public BM_Buffer(int Width, int Height, bool transparency):this(Width,Height,transparency,Mode.Native)
        {
            
        }

        private Png png=null;
        private Bitmap bm = null;
        private Mode mode = Mode.Native;

        /// <summary>
        /// Makes Paint choose AlphaBlend over BitBlt. ClearRect in Managed mode recomputes it from
        /// the pixels of the rectangle it scans.
        /// </summary>
        public bool transparent =true;
        public BM_Buffer(int Width, int Height, bool transparency, Mode mode)
        {
            lock (this)
            {
                this.mode = mode;
                this.transparent = transparency;
                this.Width = Width;
                this.Height = Height;
                switch (mode)
                {
                    // Native mode draws straight on the DC held in the Png's inner struct.
                    case Mode.Native:
                        png = new Png(Width, Height);
                        hDC = png.png.innerpng.hDC;
                        g = new GraphicsWrapper(hDC);    
                        break;
                    case Mode.Managed:
                        bm = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
                        g = new GraphicsWrapper(System.Drawing.Graphics.FromImage(bm));
                        // GraphicsWrapper releases the HDC at once; the value stays valid for Paint.
                        hDC = g.GetHdc();
                        break;
                    // Reached only for values outside the enum, which leave g and hDC unset.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the buffer from source origin (0,0) onto dhDC at (X,Y), at the same size.
        /// </summary>
        public void Paint(IntPtr dhDC, int X, int Y)
        {
            lock (this)
            {
                if (transparent)
                {
                    BLENDFUNCTION bl;
                    // A constant alpha of 255 leaves per-pixel alpha unscaled, and AC_SRC_ALPHA
                    // makes AlphaBlend use each source pixel's own alpha. BlendFlags is given
                    // AC_SRC_OVER only as the value zero.
                    bl.SourceConstantAlpha = 255;
                    bl.AlphaFormat = BM_Buffer.AC_SRC_ALPHA;
                    bl.BlendFlags = BM_Buffer.AC_SRC_OVER;
                    bl.BlendOp = BM_Buffer.AC_SRC_OVER;
                    BM_Buffer.AlphaBlend(dhDC, X, Y, Width, Height, hDC, 0, 0, Width, Height, bl);
                }
                else
                {
                    BM_Buffer.BitBlt(dhDC, X, Y, Width, Height, hDC, 0, 0, SRCCOPY);
                }
            }
        }

        public override void Dispose()
        {
            lock (this)
            {
                // Frees the Graphics and the bitmaps while holding both locks, so a concurrent
                // Paint, which takes lock(this), never blits from a freed surface.
                lock (g)
                {
                    g.Dispose();
                    if (bm != null) bm.Dispose();
                    if (png != null) png.Dispose();
                }
            }
            // Runs after both locks are released.
            base.Dispose();
        }

        public enum Mode { Native, Managed };
        
        /// <summary>
        /// For a transparent buffer, sets alpha to 255 on every pixel that has any color but alpha
        /// 0. Pure black pixels with alpha 0 stay as they are. Nothing happens when transparent is
        /// false.
        /// </summary>
        public void Normalize()
        {
            lock (this)
            {
                if (transparent)
                {
                    switch (mode)
                    {
                        case Mode.Managed:
                            // The loop reads each pixel as four bytes: blue, green, red, then the
                            // byte it treats as alpha.
                            BitmapData bmd = bm.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                            IntPtr ptr = bmd.Scan0;
                            // Copies the locked area into a managed array for editing. Rows start
                            // at y * Stride because Stride can be larger than Width * 4.
                            int nbytes = bmd.Stride * Height;
                            byte[] bytes = new byte[nbytes];
                            System.Runtime.InteropServices.Marshal.Copy(ptr, bytes, 0, nbytes);
                            int stride = bmd.Stride;

                            byte r, g, b, a;int idx;
                            for (int y = 0; y < Height; y++)
                            {
                                idx = y * stride;
                                for (int x = 0; x < Width; x++)
                                {
                                    b = bytes[idx++];
                                    g = bytes[idx++];
                                    r = bytes[idx++];
                                    a = bytes[idx];
                                    // Example: (b=10, g=0, r=0, a=0) becomes a=255, while
                                    // (0,0,0,0) keeps alpha 0.
                                    if ((b != 0 || g != 0 || r != 0) && a == 0)
                                    {
                                        bytes[idx] = 255;
                                    }
                                    // Steps past the alpha byte to the next pixel's blue byte.
                                    idx++;
                                }
                            }
                            // Copy the RGB values back to the bitmap 
                            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, ptr, nbytes);
                            bm.UnlockBits(bmd);
                            break;
                        case Mode.Native:
                            NormalizePng(ref png.png.innerpng);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// In Managed mode this applies the Normalize alpha fix to the rectangle only. It then sets
        /// the buffer-wide transparent flag from that rectangle alone. Native mode hands the
        /// rectangle to the native ClearRect.
        /// </summary>
        public void ClearRect(int X,int Y,int Width,int Height)
        {
            lock (this)
            {
                switch (mode)
                {
                    case Mode.Managed:
                        BitmapData bmd = bm.LockBits(new Rectangle(X,Y,Width,Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
                        IntPtr ptr = bmd.Scan0;
                        // Scan0 points at (X, Y) and the stride can be the whole bitmap's, so the
                        // last row ends Width pixels after its start, not a stride after it.
                        int nbytes = bmd.Stride * (Height - 1) + Width * 4;
                        // Example: with Width 10, Height 3 and Stride 400, this copies 400*2 + 40
                        // = 840 bytes.
                        byte[] bytes = new byte[nbytes];
                        System.Runtime.InteropServices.Marshal.Copy(ptr, bytes, 0, nbytes);
                        int stride = bmd.Stride;

                        byte r, g, b, a; int idx;
                        // Starts false and becomes true at the first pixel whose alpha is still
                        // below 255 after the fix. A rectangle that is fully opaque therefore
                        // makes Paint use BitBlt.
                        transparent = false;
                        for (int y = 0; y < Height; y++)
                        {
                            idx = y * stride;
                            for (int x = 0; x < Width; x++)
                            {
                                b = bytes[idx++];
                                g = bytes[idx++];
                                r = bytes[idx++];
                                a = bytes[idx];
                                if ((b != 0 || g != 0 || r != 0) && a == 0)
                                {
                                    bytes[idx] = 255;
                                }
                                // Checked after the fix, so colored pixels that had alpha 0 count
                                // as opaque here.
                                if (bytes[idx] != 255) {
                                    transparent = true;
                                }
                                idx++;
                            }
                        }
                        // Copy the RGB values back to the bitmap
                        
                        System.Runtime.InteropServices.Marshal.Copy(bytes, 0, ptr, nbytes);
                        bm.UnlockBits(bmd);
                        break;
                    case Mode.Native:
                        // The ref PNGINFO argument resolves this call to the private extern, not
                        // back to this method.
                        ClearRect(ref png.png.innerpng, X, Y, Width, Height);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
