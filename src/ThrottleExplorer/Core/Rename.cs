/*
 * Gets the new name from an input box prefilled with the item's current name and applies it with
 * MoveTo, using the item's parent directory as the destination folder. CanBeRunned uses the same
 * test as Execute, so the action is offered only when the selected item carries a FileSystemInfo
 * tag. An empty answer leaves the item as it is.
 */
using System;
using ThrottleExplorer.Util;
using System.IO;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Renames the last selected file or folder in its own parent folder. A failed rename shows an
    /// error and no refresh.
    /// </summary>
    class Rename: Action
    {
        public override void Execute()
        {
            try
            {
                Visual.Layers.Scrollable.Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
                if (item != null && item.tag is FileSystemInfo)
                {
                    FileSystemInfo fsi = item.tag as FileSystemInfo;
                    
                        string s = Microsoft.VisualBasic.Interaction.InputBox("Insert the new name", "Rename", fsi.Name, 0, 0);
                        if (s != null && s.Length > 0)
                        {
                            // Files and folders need separate branches because a file's parent
                            // comes from DirectoryName and a folder's from Parent.
                            if ( fsi is FileInfo)
                            {
                                FileInfo file = fsi as FileInfo;
                                string Parent = file.DirectoryName;
                                // A separator is appended unless the parent is the bare root "\",
                                // e.g. \My Documents plus new.txt gives \My Documents\new.txt,
                                // while the root plus new.txt gives \new.txt.
                                if (Parent != "\\")
                                    Parent += "\\";

                                file.MoveTo(Parent + s);                                
                            }
                            if (fsi is DirectoryInfo)
                            {
                                DirectoryInfo dir = fsi as DirectoryInfo;
                                string Parent = dir.Parent.FullName;
                                if (Parent != "\\")
                                    Parent += "\\";
                                dir.MoveTo(Parent + s);
                            }

                            new Refresh().Execute();
                        }
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Error renaming file", "Error!");
            }
        }

        public override bool CanBeRunned()
        {
            Visual.Layers.Scrollable.Item item =  Controler.Instance.w.FilesLayer.LastSelectedItem;
            return item != null && item.tag is FileSystemInfo;
        }
    }
}
