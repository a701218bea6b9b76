/*
 * Wraps a PNG image painted by native calls into graphics_texplorer.dll. An image made from a path
 * is loaded lazily: AssertState fetches a pooled element from PngPool on first use and Dispose
 * releases it back, after which any access throws ObjectDisposedException. Images made from a size
 * or a native info struct hold their element from the start. Each paint and size read calls Use on
 * the element before touching its native data.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace ThrottleExplorer.Util.Images
{
    public class Png: IDisposable, ThrottleImage
    {
        [DllImport("graphics_texplorer.dll", EntryPoint = "PaintPng", SetLastError = true)]
        private static extern bool PaintPng(IntPtr hdc, int X, int Y, ref PngPool.PngPoolElement.PNGINFO info);


        [DllImport("graphics_texplorer.dll", EntryPoint = "PaintPngStretched", SetLastError = true)]
        internal static extern bool PaintPngStretched(IntPtr hdc, int X, int Y, int cxWinSize, int cyWinSize, ref PngPool.PngPoolElement.PNGINFO info);

        [DllImport("graphics_texplorer.dll", EntryPoint = "InterpolatedRotate", SetLastError = true)]
        private static extern bool InterpolatedRotate(ref PngPool.PngPoolElement.PNGINFO png,ref PngPool.PngPoolElement.PNGINFO output, double rad, ref POINT center);

        /// <summary>
        /// Passed by reference to InterpolatedRotate; its values after that call become the rotated
        /// image's center.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        POINT center = new POINT(0,0);

        public void SetCenter(int X, int Y)
        {
            center.x = X;
            center.y = Y;
        }

        public POINT Center
        {
            get
            {
                // Callers get a value copy; SetCenter is the way to move the center.
                return new POINT(center.x, center.y);
            }
        }

        PngPool.PngPoolElement innerpng = null;
        internal PngPool.PngPoolElement png
        {
            get
            {
                AssertState();
                return innerpng;
            }
        }

        FileSystemInfo path = null;
        /// <summary>
        /// The load arguments are kept so Clone can build a new Png from the same file with the
        /// same flag.
        /// </summary>
        bool force = false;

        bool disposed = false;

        public Png(FileSystemInfo path, bool force)
        {
            this.path = path;
            this.force = force;
        }

        public Png(int Width, int Height)
        {
            innerpng = new PngPool.PngPoolElement(Width, Height);
        }

        internal Png(PngPool.PngPoolElement.PNGINFO info)
        {
            innerpng = new PngPool.PngPoolElement(info);
        }

        private static double DegToRad(double Angle)
        {
            return (Angle / 180.0) * Math.PI;
        }

        public Png Rotate(double angle)
        {
            return Rotate(angle,true);
        }

        /// <summary>
        /// Degrees become radians (90 gives pi/2) and the native call fills a new PNGINFO, wrapped
        /// in a new Png carrying the center the call returned; the source image is left unchanged.
        /// </summary>
        public Png Rotate(double angle, bool Interpolate)
        {
            POINT center = this.Center;
            PngPool.PngPoolElement.PNGINFO pngnew = new PngPool.PngPoolElement.PNGINFO();
            png.Use();
            InterpolatedRotate(ref png.innerpng, ref pngnew, DegToRad(angle), ref center);
            Png pnext = new Png(pngnew);
            pnext.SetCenter(center.x, center.y);
            
            return pnext;
        }

        public void Dispose()
        {
            // Marks the object disposed first so AssertState rejects any later use.
            disposed = true;
            PngPool.Release(innerpng);
            innerpng = null;
        }

        void AssertState()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Png", "Png has been disposed");
            }
            if (innerpng == null)
            {
                innerpng = PngPool.Use(path, force);
            }
        }

        public void Draw(IntPtr hdc, int X, int Y)
        {
            AssertState();

            // Locks the element so paints through it do not overlap.
            lock (innerpng)
            {
                innerpng.Use();
                PaintPng(hdc, X, Y, ref innerpng.innerpng);
            }
        }

        public void Draw(IntPtr hdc, int X, int Y, int Width, int Height)
        {
            AssertState();

            lock (innerpng)
            {
                innerpng.Use();
                // Stretches to the box when the element is marked to scale or the box is narrower
                // than the image; otherwise draws at Zoom size centered in the box, e.g. a 32-wide
                // image in a 48-wide box at zoom 1 gets 8 pixels of padding on each side.
                if (innerpng.scale || Width < this.Width)
                {
                    PaintPngStretched(hdc, X, Y, Width, Height, ref innerpng.innerpng);
                }
                else
                {
                    int PaddingX = (int)(Width - this.Width * Zoom) / 2;
                    int PaddingY = (int)(Height - this.Height * Zoom) / 2;

                    PaintPngStretched(hdc, X + PaddingX, Y + PaddingY, (int)(this.Width * Zoom), (int)(this.Height * Zoom), ref innerpng.innerpng);
                }
            }
        }

        public void Draw(GraphicsWrapper g, int X, int Y, int Width, int Height)
        {
            Draw(g.GetHdc(), X, Y, Width, Height);
        }

        public uint Width
        {
            get {
                AssertState();
                innerpng.Use();
                return (uint) innerpng.innerpng.Width; }
        }

        public uint Height
        {
            get {
                AssertState();
                innerpng.Use();
                return (uint) innerpng.innerpng.Height; }
        }

        private float zoom = 1; 
        public float Zoom
        {
            get
            {
                return zoom;
            }

            set
            {
                zoom = value;
            }
        }

        public ThrottleImage Clone()
        {
            // The clone holds no element yet and loads through PngPool on its own first use.
            return new Png(path, force);
        }
    }
}
