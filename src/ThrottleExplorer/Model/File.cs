/*
 * Wraps one filesystem entry for the list view, keeping its FileSystemInfo and full path,
 * supplying an icon from the image factory and building a size-and-date description for files.
 * Execute is virtual and empty here; Folder derives from this class. The nested Comparer orders
 * entries by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ThrottleExplorer.Util.Images;

namespace ThrottleExplorer.Model
{
    class File
    {
        public FileSystemInfo fileInfo;

        private string path;
        public string Path
        {
            get
            {
                return path;
            }
        }

        /// <summary>
        /// A string path is wrapped as a FileInfo; Folder replaces fileInfo with a DirectoryInfo
        /// after this runs.
        /// </summary>
        public File(string path) : this(new FileInfo(path)) { }
        public File(FileSystemInfo fsi)
        {
            this.path = fsi.FullName;
            this.fileInfo = fsi;
        }

        public virtual void Execute()
        {
        }

        public virtual ThrottleImage GetIcon()
        {
            return ThrottleExplorer.Util.Images.ImageFactory.GetInstance(Path);
        }

        public string GetDescription()
        {
            string ret = null;
            // Folders get a null description; files get the size, a tab, then the last write date
            // as day, short month and year.
            if (fileInfo is FileInfo)
                ret = GetSize(fileInfo as FileInfo) + "\t" + (fileInfo as FileInfo).LastWriteTime.ToString("dd MMM yyyy");

            return ret;
        }

        private static String GetSize(FileInfo fi)
        {
            // Picks the largest binary unit not above the size, with up to two decimals: 1536 is
            // not under 1024 but is under 1048576, so 1536/1024 gives "1.5 KB"; 2^50 bytes and
            // more give an empty string.
            if (fi.Length < Math.Pow(2, 10))
            {
                return fi.Length + " B";
            }
            else if (fi.Length < Math.Pow(2, 20))
            {
                Double result = ((float)fi.Length) / Math.Pow(2, 10);
                return String.Format("{0:0.##}", result) + " KB";
            }
            else if (fi.Length < Math.Pow(2, 30))
            {
                Double result = ((float)fi.Length) / Math.Pow(2, 20);
                return String.Format("{0:0.##}", result) + " MB";
            }
            else if (fi.Length < Math.Pow(2, 40))
            {
                Double result = ((float)fi.Length) / Math.Pow(2, 30);
                return String.Format("{0:0.##}", result) + " GB";
            }
            else if (fi.Length < Math.Pow(2, 50))
            {
                Double result = ((float)fi.Length) / Math.Pow(2, 40);
                return String.Format("{0:0.##}", result) + " TB";
            }
            else return "";
        }

        internal class Comparer : Comparer<File>
        {
            public override int Compare(File x, File y)
            {
                // Uses string CompareTo on names, so the order follows the current culture's
                // string comparison.
                return x.fileInfo.Name.CompareTo(y.fileInfo.Name);
            }
        }
    }
}
