/*
 * Holds two commands that act on the files layer of the main window. DeleteFile removes the last
 * selected file or directory after the user confirms. It then clears the selection and runs
 * Refresh. SetScrollingCollapsedState collapses or expands the layer's groups and redraws the
 * window. Each command's CanBeRunned checks the same layer state that its Execute depends on.
 */
using System;
using System.IO;
using ThrottleExplorer.Visual.Layers.Scrollable;
using ThrottleExplorer.Util;
using System.Windows.Forms;


namespace ThrottleExplorer.Core
{
    internal class DeleteFile : Action
    {
        public override void Execute()
        {
            try
            {
                Item it = Controler.Instance.w.FilesLayer.LastSelectedItem;

                // Only items whose tag is a file system entry can be deleted; any other selection
                // does nothing.
                if (it != null && it.tag is FileSystemInfo)
                {
                    // Defaulting to the second button makes No the preselected answer, so pressing
                    // Enter does not delete.
                    DialogResult res = MessageBox.Show("Are you sure?", "Delete file", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    if (res == DialogResult.Yes)
                    {
                        FileSystemInfo file = it.tag as FileSystemInfo;

                        // Directories are deleted recursively, including all their contents.
                        if (file is DirectoryInfo)
                            (file as DirectoryInfo).Delete(true);
                        else
                            file.Delete();

                        // The selection is cleared before Refresh so the layer does not keep
                        // pointing at an entry that no longer exists.
                        Controler.Instance.w.FilesLayer.LastSelectedItem = null;
                        new Refresh().Execute();
                    }
                }
            }
            catch (Exception) 
            {
                MessageBox.Show("Error deleting file", "Error!");
            }
        }

        public override bool CanBeRunned()
        {
            Item it = Controler.Instance.w.FilesLayer.LastSelectedItem;

            return (it != null && it.tag is FileSystemInfo);
        }
    }

        internal class SetScrollingCollapsedState : Action
        {
            private bool collapse = false;

            public SetScrollingCollapsedState(bool collapse)
            {
                this.collapse = collapse;
            }

            public override void Execute()
            {
                Controler.Instance.w.FilesLayer.SetColapsed(collapse);
                // Assigns ListStart its own value so its setter runs again after collapsing
                // changes the groups.
                Controler.Instance.w.FilesLayer.ListStart = Controler.Instance.w.FilesLayer.ListStart;
                Controler.Instance.w.Refresh();
            }

            /// <summary>
            /// Visibility is counted across all groups of the files layer.
            /// </summary>
            public override bool CanBeRunned()
            {
                int vis = 0;
                int total = Controler.Instance.w.FilesLayer.groups.Count;
                foreach (Group gr in Controler.Instance.w.FilesLayer.groups)
                {
                    vis += gr.Visible ? 1 : 0;
                }
                // With 3 groups and 1 visible, both collapsing (1 > 0) and expanding (1 < 3) are
                // allowed; with no groups, neither is.
                return (total > 0 && (collapse ?  vis > 0 : vis < total));
            }
        }
}
