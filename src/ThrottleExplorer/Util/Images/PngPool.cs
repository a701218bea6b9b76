/*
 * Shares natively loaded images among callers. An unforced .png, an .exe or an .lnk gets an entry
 * keyed by its full path; any other file, and any folder, shares one entry per extension or
 * folder-attribute key, so all items of one type use one icon. PngPool.Use finds or creates an
 * entry and raises its use count, and Release lowers the count and disposes the entry at zero.
 * Each PngPoolElement built from a path starts unloaded and loads on its own Use, either through
 * the native LoadPng or by rendering the shell's large icon into native buffers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using ThrottleExplorer.Util.Images;
using System.IO;
using ThrottleExplorer.Util.Graphics;

namespace ThrottleExplorer.Util.Images
{
    class PngPool
    {
        
        /// <summary>
        /// Keys are either a full path or "EXT:" followed by an extension or a folder-attribute
        /// string; Use and Release hold the lock on this dictionary.
        /// </summary>
        static Dictionary<string, PngPoolElement> pool = new Dictionary<string, PngPoolElement>();
        
        internal class PngPoolElement
        {
            /// <summary>       
            /// Compress png       
            /// </summary>       
            /// <param name="png">Stored icon.</param>       
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool CompressPng(ref PNGINFO png);

            /// <summary>       
            /// Load png       
            /// </summary>       
            /// <param name="filename">Name of icon.</param>       
            /// <param name="png">Stored icon.</param>      
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool LoadPng(string filename, ref PNGINFO png);

            /// <summary>       
            /// Dispose png       
            /// </summary>       
            /// <param name="png">Stored icon.</param>       
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool DisposePng(ref PNGINFO png);

            /// <summary>       
            /// Create png       
            /// </summary>       
            /// <param name="info">Stored icon.</param>       
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool PngCreate(int Width,int Height, ref PNGINFO info);

            /// <summary>       
            /// Normalize png       
            /// </summary>       
            /// <param name="png">Stored icon.</param>       
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool NormalizePng(ref PNGINFO png);

            /// <summary>       
            /// Create Difference       
            /// </summary>       
            /// <param name="png">Stored icon.</param>       
            [System.Runtime.InteropServices.DllImport("graphics_texplorer.dll", SetLastError = true)]
            static extern bool Diff(ref PNGINFO png,ref PNGINFO png2);

            /// <summary>
            /// Passed by ref to the graphics_texplorer.dll functions, so the field order and types
            /// must match the layout that library expects.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            internal struct PNGINFO
            {
                public bool compressed;
                public Int32 Height;
                public Int32 Width;
                public Int32 piChannels;
                public png_color BackColor;
                public IntPtr ppbImage;
                public IntPtr bitmap;
                public IntPtr dest;
                public IntPtr hDC;
                public bool transparent;
                public IntPtr Old;
            }

            /// <summary>
            /// Size = 3 packs the three color bytes with no padding.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 3)]
            internal struct png_color
            {

                private byte red;

                private byte green;

                private byte blue;
            }
            /// <summary>
            /// Raised by PngPool.Use and lowered by Release, both under the pool lock; when it
            /// reaches zero or below, the entry is disposed.
            /// </summary>
            public int usecount = 0;
            /// <summary>
            /// Loads only when the entry is marked disposed, so repeated calls on a loaded entry do
            /// nothing.
            /// </summary>
            public void Use()
            {
                lock (this)
                {
                    if (disposed)
                    {
                        Load(path);
                    }
                }
            }
            /// <summary>
            /// Dispose frees the native image only when this is true; icon-rendered entries set it
            /// to false and so keep their image.
            /// </summary>
            public bool scale = true;
            bool disposed = false;
            public PNGINFO innerpng = new PNGINFO();
            public string path = "";
            /// <summary>
            /// Every element locks on this same object in Load, so only one load runs at a time
            /// across the whole pool.
            /// </summary>
            public static string sync = "";
            bool force = false;
            /// <summary>
            /// Starts marked disposed so that nothing is loaded until the first Use.
            /// </summary>
            public PngPoolElement(string path, bool force)
            {
                this.force = force;
                disposed = true;
                this.path = path;
            }
            public PngPoolElement(int Width, int Height)
            {
                Use();
                path = "";
                PngCreate(Width, Height, ref innerpng);
            }
            internal PngPoolElement(PNGINFO info)
            {
                Use();
                path = "";
                innerpng = info;
            }

            /// <summary>
            /// Draws the shell's large icon twice, once into innerpng as it is and once onto a
            /// white background, passes both buffers to the native Diff, then frees the white copy
            /// and clears scale.
            /// </summary>
            public void GetLargeIcon(string fileName)
            {
                IntPtr hImgLarge;
                ShellIcon.SHFILEINFO shinfo = new ShellIcon.SHFILEINFO();
                hImgLarge = ShellIcon.Win32.SHGetFileInfo(fileName, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), ShellIcon.Win32.SHGFI_ICON | ShellIcon.Win32.SHGFI_LARGEICON);
                Icon imageIcon = Icon.FromHandle(shinfo.hIcon);
                PngCreate(imageIcon.Width, imageIcon.Height, ref innerpng);
                PNGINFO innerpngb = new PNGINFO();
                PngCreate(imageIcon.Width, imageIcon.Height, ref innerpngb);
                GraphicsWrapper d = new GraphicsWrapper(innerpng.hDC);
                GraphicsWrapper e = new GraphicsWrapper(innerpngb.hDC);
                d.DrawIcon(imageIcon, 0, 0);
                e.Clear(Color.White);
                e.DrawIcon(imageIcon, 0, 0);
                // The shell handle is destroyed only after both draws, because the Icon made by
                // FromHandle draws from that handle.
                ShellIcon.DestroyIcon(shinfo.hIcon);
                imageIcon.Dispose();
                d.ReleaseHdc();
                Diff(ref innerpng, ref innerpngb);
                DisposePng(ref innerpngb);
                scale = false;
            }
            private void Load(string path)
            {
                lock (sync)
                {
                    // An empty path, as in elements built from a size or a PNGINFO, loads nothing
                    // and leaves the disposed flag unchanged.
                    if (path == null || path.Length <= 0)
                        return;
                    lock (this)
                    {
                        // Paths that do not end in .png, and forced entries, are rendered from the
                        // shell icon; only an unforced .png goes to LoadPng.
                        if (!path.EndsWith(".png") || force)
                        {
                            // As with a .png, a failed icon lookup leaves the entry disposed, so a
                            // later Use tries the load again.
                            GetLargeIcon(path);
                            disposed = false;
                        }
                        else
                        {
                            // On failure the entry stays disposed and the exception reaches
                            // whoever called Use.
                            if (!LoadPng(path, ref innerpng))
                            {
                                disposed = true;
                                throw new Exception("Error loading png file: " + path);
                            }
                            disposed = false;
                        }
                    }
                }
            }
            public void Dispose()
            {
                lock (this)
                {
                    // Frees at most once per load, since it sets disposed, and zeroes ppbImage
                    // after the native free.
                    if (!disposed && scale)
                    {
                        disposed = true;
                        DisposePng(ref innerpng);
                        innerpng.ppbImage = IntPtr.Zero;
                    }
                }
            }
        }

        public static PngPoolElement Use(FileSystemInfo path, bool force)
        {
            PngPoolElement pl = null;
            lock (pool)
            {
                // && binds tighter than ||, so this reads (.png and not force) or .exe or .lnk;
                // the extension match is case-sensitive.
                if (path.Extension == ".png" && !force || path.Extension == ".exe" || path.Extension == ".lnk")
                {
                    if (pool.ContainsKey(path.FullName))
                    {
                        pl = pool[path.FullName];
                    }
                    else
                    {
                        // Created with force false; .exe and .lnk files still load through the
                        // shell icon, because their paths do not end in .png.
                        pl = new PngPoolElement(path.FullName,false);
                        pool[path.FullName] = pl;
                    }
                }
                else
                {
                    // Every other item shares one entry per type: a file by its extension, as in
                    // "EXT:.txt", and a folder by its attributes, as in "EXT::FOLDERDirectory".
                    string c = ":FOLDER";
                    if( path is DirectoryInfo)
                        c += (path as DirectoryInfo).Attributes;
                    else
                        c = path.Extension;
                    if (pool.ContainsKey("EXT:"+c))
                    {
                        pl = pool["EXT:" + c];
                    }
                    else
                    {
                        // The first path seen stands in for the whole type, and force is true, so
                        // a forced .png under an extension key is still rendered as an icon.
                        pl = new PngPoolElement(path.FullName,true);
                        pool["EXT:" + c] = pl;
                    }
                }
                // The count is raised under the pool lock, which Release also takes.
                pl.usecount++;
            }
            return pl;
        }

        /// <summary>
        /// Takes a raw key, so checking for an extension entry needs the full "EXT:" form.
        /// </summary>
        public static bool Contains(string path)
        {
            return pool.ContainsKey(path);
        }

        public static void Release(PngPoolElement element)
        {
            // A null element is ignored, so callers may release an entry that was never obtained.
            if (element == null)
                return;
            lock (pool)
            {
                try
                {
                    element.usecount--;
                    if (element.usecount <= 0)
                    {
                        // An entry keyed by path leaves the pool, so its image is freed even when
                        // it was loaded as an icon.
                        if (pool.Remove(element.path)) element.scale = true;
                        // Extension-keyed entries are stored under an EXT: key rather than their
                        // path, so Remove misses them; they are always icon-loaded, so with scale
                        // false Dispose keeps their image for the next user.
                        element.Dispose();
                    }
                }
                catch (Exception)
                {
                    //!important just continue
                }
            }
        }
    }


}
