/*
 * Runs from the file menu on the file list's last selected row. CanBeRunned and Execute apply the
 * same test, a selected row whose tag is a file or folder, so the ".." row with its null tag can't
 * run it and Execute does nothing when nothing is selected.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ThrottleExplorer.Visual.Layers.Scrollable;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Shows the name, folder, size, last write time and attributes of the selected row.
    /// </summary>
    class FileProperties : Action
    {
        public override void Execute()
        {
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            if (item != null && item.tag is FileSystemInfo)
            {
                FileSystemInfo fsi = (FileSystemInfo)item.tag;
                // A file's folder is its DirectoryName; a folder's is the full path of its parent.
                string folder = fsi is FileInfo ? ((FileInfo)fsi).DirectoryName : ((DirectoryInfo)fsi).Parent.FullName;
                string text = "Name: " + fsi.Name + "\nFolder: " + folder;
                // Only files get a size line, since a DirectoryInfo has no Length.
                if (fsi is FileInfo)
                    text += "\nSize: " + ((FileInfo)fsi).Length + " bytes";
                text += "\nModified: " + fsi.LastWriteTime + "\nAttributes: " + fsi.Attributes;
                MessageBox.Show(text, "Properties");
            }
        }

        public override bool CanBeRunned()
        {
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            return item != null && item.tag is FileSystemInfo;
        }
    }
}
