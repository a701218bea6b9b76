/*
 * Connects the folder model to the main window's layers through the static Instance. LoadFolder
 * reads a folder, fills the file list through PSetOrdering and builds a chain of parent-folder
 * drawers. SetOrdering regroups the loaded folder and repaints. LoadFavorites rebuilds the
 * favorites panel from GlobalSettings.Favorites, and GetSDCardForder scans the root once and
 * caches what it finds. Every method except GetSDCardForder uses w, so w must be assigned before
 * they run, and PSetOrdering also needs CurrentFolder set first.
 */
using System.Collections.Generic;
using ThrottleExplorer.Util.Graphics;
using System.Windows.Forms;
using ThrottleExplorer.Model;
using ThrottleExplorer.Util;
using ThrottleExplorer.Visual;
using ThrottleExplorer.Visual.Layers.Scrollable;
using ThrottleExplorer.Core;
using ThrottleExplorer.Util.Images;
using System.IO;

namespace ThrottleExplorer
{
    public class Controler
    {
	    /// <summary>
	    /// Main window whose FilesLayer and ToolsLayer receive every list built here; it starts
	    /// null and must be set before LoadFolder, LoadFavorites or SetOrdering is called.
	    /// </summary>
	    public ThrottleExplorerMain w = null;
        /// <summary>
        /// Current folder
        /// </summary>
        internal Folder CurrentFolder = null;
        public Skin Skin = new Skin();
        /// <summary>
        /// File to copy
        /// </summary>
        public FileSystemInfo copyfile = null;
        /// <summary>
        /// Current ordering
        /// </summary>
        internal Model.Group.Kind Ordering = Model.Group.Kind.Alphabetical;
        /// <summary>
        /// Cached result of GetSDCardForder; it is null until the first call, and after that the
        /// root is never scanned again.
        /// </summary>
        private static List<string> SDCardFolder = null;

        public Controler() { } 

        /// <summary>
        /// Open a folder
        /// </summary>
        /// <param name="path">Folder to open</param>
        public void LoadFolder(string path)
        {
            w.FilesLayer.Clear();
            Cursor.Current = Cursors.WaitCursor;
            CurrentFolder = new Folder(path);
            PSetOrdering(Ordering);
            // If the Folder's fileInfo is not a DirectoryInfo, this cast throws
            // InvalidCastException.
            DirectoryInfo di = (DirectoryInfo)CurrentFolder.fileInfo;
            w.ToolsLayer.CurrentFolder.Items = new List<Visual.Drawer>();
            // Climbs one ancestor per pass and adds a drawer that opens it, stopping at the root,
            // whose Parent is null; for \A\B\C the list reads B, A, then the root.
            while (di.Root != di && di.Parent != null) 
            { 
                di = di.Parent;
                if(di!=null)
                    w.ToolsLayer.CurrentFolder.Items.Add(new Visual.Drawer(null,di.Name,new ActionOpenFolder(di.FullName)));
            }
            Cursor.Current = Cursors.Default;
            w.ToolsLayer.top.NeedLocation = true;
            w.FilesLayer.ApplyLayout();
            // The header shows only the current folder's own name, and its ancestors are reached
            // through the drawers built above.
            w.ToolsLayer.CurrentFolder.Text = CurrentFolder.fileInfo.Name;
            w.Refresh();
        }

        /// <summary>
        /// Load favorites
        /// </summary>
        internal void LoadFavorites()
        {
            // Clearing first lets this run again after the favorites change without duplicating
            // rows; the screen is not repainted here.
            w.ToolsLayer.Favorites.Clear();
            DrawerBarExt row = new DrawerBarExt(w.ToolsLayer);
            // The first row's label and its add button both run ActionAddFavorite, so tapping
            // either does the same thing.
            row.ItemsLeft.Add(new Drawer(null,"Add current",new ActionAddFavorite()));
            row.ItemsRight.Add(new Drawer(ImageFactory.GetInstance(Skin.GetInstance().ButtonAdd),ImageFactory.GetInstance(Skin.GetInstance().ButtonAdd_Sel),null,new ActionAddFavorite()));
            w.ToolsLayer.Favorites.Items.Add(row);
            foreach (string favorite in GlobalSettings.Favorites)
            {
                // Each favorite gets a row whose left item opens that folder and whose right
                // delete button runs ActionRemoveFavorite for the same path; only the last folder
                // name is shown, so two favorites ending in the same name look alike.
                row = new DrawerBarExt(w.ToolsLayer);
                row.ItemsLeft.Add(new Drawer(null, new DirectoryInfo(favorite).Name, new ActionOpenFolder(favorite)));
                row.ItemsRight.Add(new Drawer(ImageFactory.GetInstance(Skin.GetInstance().ButtonDel),ImageFactory.GetInstance(Skin.GetInstance().ButtonDel_Sel),null,new ActionRemoveFavorite(favorite)));
                w.ToolsLayer.Favorites.Items.Add(row);
            }
        }

        /// <summary>
        /// Private routine. Does not refresh the screen
        /// </summary>
        private void PSetOrdering(Model.Group.Kind Kind)
        {
            // Stored before the list is built so that ChangeOrder.CanBeRunned compares against the
            // new ordering.
            Ordering = Kind;
            w.FilesLayer.Clear();
            // Every folder but the root gets a ".." entry leading to its parent.
            if ((CurrentFolder.fileInfo as DirectoryInfo).Parent != null)
            {
                w.FilesLayer.AddItem(null, "..", null, ImageFactory.GetInstance(Instance.Skin.Up), new ActionOpenFolder((CurrentFolder.fileInfo as DirectoryInfo).Parent.FullName));
            }

            // Subfolders come right after "..", ungrouped and in the order CurrentFolder.Folders
            // gives, whatever the ordering; only files are grouped.
            foreach (Model.File folder in CurrentFolder.Folders)
            {
                w.FilesLayer.AddItem(folder.fileInfo,folder.fileInfo.Name,null,ImageFactory.GetInstance(folder.fileInfo.FullName, true), new ActionOpenFolder(folder.fileInfo.FullName));
            }
            // Each model group becomes a visual group titled with its name, holding one item per
            // file with its description and an action that runs the file.
            foreach (Model.Group fileGroup in CurrentFolder.GetGroups(Ordering))
            {
                Visual.Layers.Scrollable.Group group = w.FilesLayer.AddGroup(fileGroup.name);
                foreach (Model.File file in fileGroup)
                    group.Items.Add(w.FilesLayer.CreateItem(file.fileInfo,file.fileInfo.Name, file.GetDescription(), ImageFactory.GetInstance(file.fileInfo.FullName, true), new ActionExecuteFile(file.fileInfo.FullName)));
            }
        }

        /// <summary>
        /// Change ordering and refresh the files in screen
        /// </summary>
        /// <param name="Kind">New Order</param>
        internal void SetOrdering(Model.Group.Kind Kind)
        {
            // PSetOrdering does no layout or painting, so both are done here afterwards, just as
            // LoadFolder does after its own work.
            PSetOrdering(Kind);
            w.FilesLayer.ApplyLayout();
            w.Refresh();
        }
        /// <summary>
        /// Singlenton instance
        /// </summary>
        public static Controler Instance = new Controler();

        public static List<string> GetSDCardForder()
        {
            // The scan runs only on the first call, so a card inserted later is not listed.
            if (SDCardFolder == null)
            {
                SDCardFolder = new List<string>();
                DirectoryInfo di = new DirectoryInfo("\\");
                FileSystemInfo[] f = di.GetFileSystemInfos();
                foreach (FileSystemInfo d in f)
                {
                    // A root entry counts only when both Directory and Temporary are set, whatever
                    // other flags it has: Directory|Temporary|Hidden qualifies, but Directory
                    // alone does not.
                    if (((d.Attributes & (FileAttributes.Directory | FileAttributes.Temporary)) == (FileAttributes.Directory | FileAttributes.Temporary)))
                    {
                        SDCardFolder.Add(d.FullName);
                    }
               }
            }
            return SDCardFolder;
        }
    }
}
