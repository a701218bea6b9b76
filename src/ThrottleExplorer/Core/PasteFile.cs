/*
 * Pastes the item held in the controller's copy slot into the current folder. A file is copied at
 * once with FileInfo.CopyTo and the listing is refreshed. A folder is handed to an xDirectory
 * copier, whose completion and error events come back to this object's handlers. When the target
 * name is taken, the user picks overwrite or a renamed copy. An exception thrown inside Execute
 * shows one generic error box.
 */
using System;
using System.Collections.Generic;
using ThrottleExplorer.Util;
using System.IO;
using System.Windows.Forms;

namespace ThrottleExplorer.Core
{
    class PasteFile: Action
    {
        /// <summary>
        /// Holds the running folder copy so the error handler can cancel it; it is cleared when the
        /// copy completes.
        /// </summary>
        private xDirectory xd;

        public override void Execute()
        {
            try
            {

                bool overwrite = false;
                if (Controler.Instance.copyfile != null)
                {
                    if (Controler.Instance.copyfile is DirectoryInfo)
                    {

                        DirectoryInfo fi = (DirectoryInfo)Controler.Instance.copyfile;
                        // Avoids a doubled separator when the current folder's full name already
                        // ends in a backslash, as the root does.
                        string separator = "\\";
                        if (Controler.Instance.CurrentFolder.fileInfo.FullName.EndsWith("\\"))
                        {
                            separator = "";
                        }
                        string Name = fi.Name;
                        DirectoryInfo dest = new DirectoryInfo(Controler.Instance.CurrentFolder.fileInfo.FullName + separator + Name);



                        if (dest.Exists)
                        {
                            DialogResult dr = MessageBox.Show("Target file already exists, do you want overwrite it? (A copy will be created if you choose No)", "Overwrite?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                            overwrite = !(dr == DialogResult.No);
                        }
                        // Yes means overwrite; No means keep both, so "Copy of " is prefixed until
                        // the name is free, e.g. a.txt, then Copy of a.txt, then Copy of Copy of
                        // a.txt.
                        while (!overwrite && dest.Exists)
                        {
                            Name = "Copy of " + Name;
                            dest = new DirectoryInfo(Controler.Instance.CurrentFolder.fileInfo.FullName + separator + Name);
                        }

                        xd = new xDirectory();
                        // Overwrite is set even after the user chose No, because by then dest
                        // names a folder that does not exist.
                        xd.Overwrite = true;

                        xd.CopyComplete += new CopyCompleteEventHandler(xd_CopyComplete);
                        xd.CopyError += new CopyErrorEventHandler(xd_CopyError);
                        xd.StartCopy(fi, dest);
                    }
                    else if (Controler.Instance.copyfile is FileInfo)
                    {
                        FileInfo fi = (FileInfo)Controler.Instance.copyfile;
                        string separator = "\\";
                        if (Controler.Instance.CurrentFolder.fileInfo.FullName.EndsWith("\\"))
                        {
                            separator = "";
                        }
                        string Name = fi.Name;
                        FileInfo dest = new FileInfo(Controler.Instance.CurrentFolder.fileInfo.FullName + separator + Name);



                        if (dest.Exists)
                        {
                            DialogResult dr = MessageBox.Show("Target file already exists, do you want overwrite it?", "Overwrite?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                            overwrite = !(dr == DialogResult.No);
                        }
                        while (!overwrite && dest.Exists)
                        {
                            Name = "Copy of " + Name;
                            dest = new FileInfo(Controler.Instance.CurrentFolder.fileInfo.FullName + separator + Name);
                        }

                        // Passing true lets CopyTo replace the target, which only happens when the
                        // user chose overwrite; otherwise dest is a free name.
                        fi.CopyTo(dest.FullName, true);
                        new Refresh().Execute();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error copying file", "Error!");
            }
        }

        void xd_CopyError(object sender, CopyErrorEventArgs e)
        {
            DialogResult result = MessageBox.Show("An error was found trying to copy the file:\n" + e.Source + "\n\nDo you want to continue with the copy?", "Copy error", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            // Answering No cancels the whole folder copy; Yes lets the copier go on past the
            // failed item.
            if (result == DialogResult.No)
            {
                xd.CancelCopy();
            }
        }

        void xd_CopyComplete(object sender, CopyCompleteEventArgs e)
        {
            // The refresh goes through the window's Invoke so it runs on the window's thread,
            // whatever thread raised this event.
            Controler.Instance.w.Invoke(new VoidDelegate(new Refresh().Execute));
            xd = null;
        }

        public override bool CanBeRunned()
        {
            return Controler.Instance.copyfile != null;
        }
    }
}
