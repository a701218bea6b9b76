/*
 * Records the last selected file-list entry as the copy source. Execute stores that entry's
 * FileSystemInfo in the controller's shared copyfile field, and CanBeRunned reports whether such
 * an entry is currently selected.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ThrottleExplorer.Visual.Layers.Scrollable;

namespace ThrottleExplorer.Core {
    class CopyFile:Action{
        public override void Execute() {
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            if (item != null && item.tag is FileSystemInfo) {
                // Entries whose tag is not a FileSystemInfo leave the earlier copy source
                // unchanged.
                Controler.Instance.copyfile = (FileSystemInfo)item.tag;
            }
        }
        public override bool CanBeRunned() {
            Item item = Controler.Instance.w.FilesLayer.LastSelectedItem;
            return item != null && item.tag is FileSystemInfo;
        }

    }
}
