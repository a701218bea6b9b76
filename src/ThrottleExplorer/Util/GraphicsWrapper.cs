/*
 * Wraps a System.Drawing Graphics and takes a lock on it around every drawing and measuring call,
 * so calls that share one wrapper run one at a time. It can also fetch and cache a device context
 * handle from the Graphics. Dispose clears that cached handle and then disposes the wrapped
 * Graphics.
 */
using System;
using System.Drawing;

namespace ThrottleExplorer.Util
{
    public class GraphicsWrapper : IDisposable
    {
        private System.Drawing.Graphics g;

        public Region Clip
        {
            get 
            {
                return g.Clip;
            }
            set 
            {
                g.Clip = value;
            }
        }

        /// <summary>
        /// The cached device context; zero means none is cached.
        /// </summary>
        private IntPtr hdc = IntPtr.Zero;
        /// <summary>
        /// When false, ReleaseHdc leaves the cached handle untouched.
        /// </summary>
        private Boolean releasable = true;
        public Point Cero = new Point(0, 0);

        public GraphicsWrapper(System.Drawing.Graphics g)
        {
            this.g = g;
        }

        public void Clear(Color color)
        {
            lock (g)
            {
                g.Clear(color);
            }
        }

        public void DrawImage(Image img, Rectangle dst, Rectangle src, GraphicsUnit gu)
        {
            lock (g)
            {
                g.DrawImage(img, dst, src, gu);
            }
        }

        public void DrawImage(Image img, int X, int Y)
        {
            lock (g)
            {
                g.DrawImage(img, X, Y);
            }
        }

        public void DrawIcon(Icon img, int X, int Y)
        {
            lock (g)
            {
                g.DrawIcon(img, X, Y);
            }
        }
        
       public void DrawString(String s, Font f, Brush b, int x, int y)
       {
           lock (g)
           {
               g.DrawString(s, f, b, x, y);
           }
       }

        public void DrawString(string s, Font f, Brush b, RectangleF rf, StringFormat sf)
       {
           lock (g)
           {
               g.DrawString(s, f, b, rf, sf);
           }
       }
       public void DrawRectangle(Pen pen, Rectangle r)
       {
           lock (g)
           {
               g.DrawRectangle(pen, r);
           }
       }
       public System.Drawing.SizeF MeasureString(string s, Font f)
       {
           lock (g)
           {
               return g.MeasureString(s, f);
           }
       }
       public void DrawLine(Pen pen, int X1, int Y1, int X2, int Y2)
       {
           lock (g)
           {
               g.DrawLine(pen, X1, Y1, X2, Y2);
           }
       }
       public void FillRectangle(SolidBrush solidBrush, Rectangle r)
       {
           lock (g)
           {
               g.FillRectangle(solidBrush, r);
           }
       }

       /// <summary>
       /// Creates a Graphics over an existing device context; Dispose later disposes that Graphics.
       /// </summary>
       public GraphicsWrapper(IntPtr hdc)
        {
            g = System.Drawing.Graphics.FromHdc(hdc);
        }

        public IntPtr GetHdc()
        {
            // The handle is fetched only when none is cached, and it is released straight away so
            // the Graphics stays usable for drawing.
            if (hdc == IntPtr.Zero) lock (this) 
            { 
                try 
                {
                    hdc = g.GetHdc(); 
                    // A held HDC keeps the Graphics busy; the HDC stays usable after release.
                    g.ReleaseHdc(hdc);
                    return hdc; 
                }
                catch (Exception) { }
            }
            // Returns the cached handle, or zero if fetching it threw.
            return hdc;
        }

        /// <summary>
        /// Clears the cached handle so the next GetHdc fetches a new one.
        /// </summary>
        public void ReleaseHdc()
        {
            if (!releasable) return;

            if (hdc != IntPtr.Zero) lock (this) 
            {
                // Errors from releasing are ignored, and the cache is cleared either way.
                try { g.ReleaseHdc(hdc); }
                catch (Exception) { }
            }
            hdc = IntPtr.Zero;
        }

        /// <summary>
        /// The wrapped Graphics is disposed even if the caller created it, so it must not be used
        /// after this call.
        /// </summary>
        public void Dispose()
        {
            ReleaseHdc();
            if (g != null)
            {
                try { g.Dispose(); }
                catch (Exception) { }
            }
        }
    }
}
