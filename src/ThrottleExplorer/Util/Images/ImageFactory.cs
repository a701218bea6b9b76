/*
 * Turns a path into a ThrottleImage: an unforced .png becomes a Png, and anything else an
 * IconWrapper that draws the shell's large icon. PictureWrapper holds a System.Drawing image
 * loaded from a file. IconWrapper holds only a path and fetches its icon on the first draw. Once
 * disposed, both wrappers draw nothing and report zero size, and both lock on themselves around
 * drawing and disposal.
 */
using System;
using System.IO;
using ThrottleExplorer.Util;
using ThrottleExplorer.Util.Graphics;

namespace ThrottleExplorer.Util.Images
{
    public class ImageFactory
    {
        /// <summary>
        /// Ref counting target
        /// </summary>
        public static ThrottleImage GetInstance(string path)
        {
            return GetInstance(path, false);
        }
        /// <summary>
        /// Ref counting target
        /// </summary>
        public static ThrottleImage GetInstance(string path, bool force)
        {
            if (path.StartsWith("#"))
            {
                path = GlobalSettings.SkinPath + "\\" + path.Substring(1);
            }
            // A path that exists neither as a file nor as a folder gives null instead of an image,
            // so callers must handle null.
            if (!File.Exists(path) && !Directory.Exists(path))
                return null;
            // With force set, even a .png is drawn through its shell icon instead of being
            // decoded; the match is case-sensitive, so "A.PNG" also takes the icon route.
            if(path.EndsWith(".png") && !force)
            {
                return new Png(new FileInfo(path),false);
            }
            else if (path.EndsWith(".exe") || path.EndsWith(".lnk"))
            {
                return new IconWrapper(path);
            }
            else
            {
                return new IconWrapper(path);
            }
        }
    }


    public class PictureWrapper : IDisposable, ThrottleImage 
    {
        /// <summary>
        /// Owned by this wrapper; after Dispose frees it, every call draws nothing and reports zero
        /// size.
        /// </summary>
        private System.Drawing.Image img;
        public void Dispose()
        {
            // Dispose takes the same lock on this as the draw methods, so the image cannot be
            // freed while one of them is drawing.
            lock (this)
            {
                if (!Disposed)
                    img.Dispose();
                Disposed = true;
            }
        }
        bool Disposed = false;
        public PictureWrapper(string path)
        {
            img = new System.Drawing.Bitmap(path);
        }
        PictureWrapper(System.Drawing.Image img)
        {
            this.img = img;
        }

        public ThrottleImage Clone()
        {
            // The copy wraps its own image, so disposing one wrapper leaves the other usable.
            if (!Disposed)
                return new PictureWrapper((System.Drawing.Image)img.Clone());
            return null;
        }

        public void Draw(IntPtr hdc, int X, int Y)
        {
            if (!Disposed)
            {
                lock(this)
                {
                    // Each call creates and disposes its own Graphics on the device context, and
                    // the caller keeps ownership of hdc.
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc)) g.DrawImage(img, X, Y);
                }
            }
        }

        public void Draw(IntPtr hdc, int X, int Y, int Width, int Height)
        {
            if (!Disposed)
            {
                lock (this)
                {
                    // Scales the whole image into the Width by Height rectangle at X, Y.
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc)) g.DrawImage(img, new System.Drawing.Rectangle(X, Y, Width, Height), new System.Drawing.Rectangle(0, 0, img.Width, img.Height), System.Drawing.GraphicsUnit.Pixel);
                }
            }
        }

        public void Draw(GraphicsWrapper g, int X, int Y, int Width, int Height)
        {
            if (!Disposed)
            {
                lock (this)
                {
                    g.DrawImage(img, new System.Drawing.Rectangle(X, Y, Width, Height), new System.Drawing.Rectangle(0, 0, img.Width, img.Height), System.Drawing.GraphicsUnit.Pixel);
                }
            }
        }

        public uint Width
        {
            get { return (uint)(Disposed ? 0 : img.Width); }
        }

        public uint Height
        {
            get { return (uint)(Disposed ? 0 : img.Height); }
        }
    }
    /// <summary>
    /// Holds only a path until first drawn; the icon is then fetched once and kept until Dispose.
    /// </summary>
    public class IconWrapper : IDisposable, ThrottleImage
    {
        /// <summary>
        /// The handle from SHGetFileInfo is cloned into a managed Icon and then destroyed, so the
        /// caller owns only the clone. A failed lookup, such as for a file deleted since it was
        /// listed, gives null.
        /// </summary>
        public static System.Drawing.Icon GetLargeIcon(string fileName)
        {
            return ShellIcon.GetLargeIcon(fileName);
        }

        public void Dispose()
        {
            lock (this)
            {
                // img is still null when the wrapper was never drawn or the shell lookup failed,
                // hence the null check.
                if (!Disposed && img != null)
                    img.Dispose();
                Disposed = true;
            }
        }
        System.Drawing.Icon img =null;
        /// <summary>
        /// Shared by every IconWrapper and fetched once, on the first read of Width or Height.
        /// </summary>
        private static System.Drawing.Icon RootIcon = null;
        bool Disposed = false;
        string path = null;
        public IconWrapper(string path)
        {
            this.path = path;
        }

        public ThrottleImage Clone()
        {
            if (!Disposed)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns false once disposed, so no icon is loaded after Dispose, and while the shell has
        /// no icon for the path.
        /// </summary>
        private bool EnsureLoad()
        {
            if (!Disposed)
            {
                if (img == null)
                {
                    // After a null lookup img stays null, so the next draw tries the lookup again.
                    img = GetLargeIcon(path);
                }
                return img != null;
            }
            return false;
        }

        private static System.Drawing.Icon GetRootIcon()
        {
            if (RootIcon == null)
            {
                RootIcon = GetLargeIcon("\\");
            }
            return RootIcon;
        }

        public void Draw(IntPtr hdc, int X, int Y)
        {
            if (EnsureLoad())
            {
                lock (this)
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc)) g.DrawIcon(img, X, Y);
                }
            }
        }

        /// <summary>
        /// Width and Height are ignored: the icon is drawn at its own size with its top-left corner
        /// at X, Y.
        /// </summary>
        public void Draw(IntPtr hdc, int X, int Y, int Width, int Height)
        {
            if (EnsureLoad())
            {
                lock (this)
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc)) g.DrawIcon(img, X, Y);
                }
            }
        }

        public void Draw(GraphicsWrapper g, int X, int Y, int Width, int Height)
        {
            if (EnsureLoad())
            {
                lock (this)
                {
                    g.DrawIcon(img, X, Y);
                }
            }
        }

        public uint Width
        {
            // Reports the size of the root folder's large icon instead of this path's icon, so
            // reading it loads nothing for this path and every icon reports the same size.
            get { return (uint)(Disposed?0:GetRootIcon().Width); }
        }

        public uint Height
        {
            get { return (uint)(Disposed?0:GetRootIcon().Height); }
        }
    }
}
