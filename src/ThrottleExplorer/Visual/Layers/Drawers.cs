/*
 * Builds and drives the layer that holds the explorer's top and bottom bars. OnLoad fills the
 * bars: storage shortcuts and the current folder go on the top left, sort options on the top
 * right, and favorites and a tools menu on the bottom left. It also builds a file popup menu that
 * belongs to neither bar. Painting draws both bars and then any selected item, such as an open
 * menu, over them. Mouse events go to the top bar and then the bottom bar.
 */
using System;
using ThrottleExplorer.Util.Images;
using System.Windows.Forms;
using ThrottleExplorer.Visual.Layers.Scrollable;
using ThrottleExplorer.Core;
using System.IO;

namespace ThrottleExplorer.Visual.Layers {
    public class Drawers:Layer {
        internal DrawerBar top, bottom;
        /// <summary>
        /// Added to the top bar in OnLoad, starting with the root path as its text.
        /// </summary>
        internal Drawer CurrentFolder = new Drawer(null, @"\", null);
        internal DrawerMenu Favorites = null;
        internal DrawerMenu popupmenu = null;

        protected override void OnPaint(Util.GraphicsWrapper gw) {
            top.Paint(gw);
            bottom.Paint(gw);
            // Drawn after the bars so that an open menu covers them.
            if (SelectedItem != null) SelectedItem.Paint(gw);
            base.OnPaint(gw);
        }

        protected override void OnLoad() {
            top = new DrawerBar(this);
            top.back = ImageFactory.GetInstance(Controler.Instance.Skin.TopBarBack);

            Drawer da = new Drawer(ImageFactory.GetInstance(Controler.Instance.Skin.StoragesIcon), ImageFactory.GetInstance(Controler.Instance.Skin.StoragesIcon_Sel), "", null);
            DrawerMenu dm;
            // Adds one entry per SD card path, labeled with the folder's own name.
            foreach (string pa in Controler.GetSDCardForder())
            {
                DirectoryInfo fa = new DirectoryInfo(pa);
                da.Items.Add(new Drawer(null, fa.Name, new ActionOpenFolder(pa)));
            }
            // The root entry is always added after the card entries.
            da.Items.Add(new Drawer(null, @"\", new ActionOpenFolder(@"\")));
            top.Left.Add(da);
            top.Left.Add(CurrentFolder);

            bottom = new DrawerBar(this);
            bottom.back = ImageFactory.GetInstance(Controler.Instance.Skin.BottomBarBack);

            dm = new DrawerMenu(this, "Menu");
            Favorites = new DrawerMenu(this, "Favorites");

            da = new Drawer(ImageFactory.GetInstance(Controler.Instance.Skin.FavoritesIcon), ImageFactory.GetInstance(Controler.Instance.Skin.FavoritesIcon_Sel), "", new OpenMenu(Favorites));
            bottom.Left.Add(da);
            Controler.Instance.LoadFavorites();

            da = new Drawer(ImageFactory.GetInstance(Controler.Instance.Skin.ToolsIcon), ImageFactory.GetInstance(Controler.Instance.Skin.ToolsIcon_Sel), "", new OpenMenu(dm));
            dm.Items.Add(new Drawer(null, "Collapse all", new SetScrollingCollapsedState(true)));
            dm.Items.Add(new Drawer(null, "Uncollapse all", new SetScrollingCollapsedState(false)));
            dm.Items.Add(new Drawer(null, "New folder", new NewFolder()));
            dm.Items.Add(new Drawer(null, "Refresh", new Refresh()));
            dm.Items.Add(new Drawer(null, "Remove favorite", new ActionRemoveFavorite(null)));
            dm.Items.Add(new Drawer(null, "Exit", new Exit()));
            dm.Items.Add(new Drawer(null, "About", new About()));
            bottom.Left.Add(da);

            // The dm variable is reused here; the tools Drawer above already holds the earlier
            // menu.
            dm = new DrawerMenu(this, "Ordering");
            dm.Items.Add(new Drawer(null, "Alphabetical", new ChangeOrder(Model.Group.Kind.Alphabetical)));
            dm.Items.Add(new Drawer(null, "Extension", new ChangeOrder(Model.Group.Kind.Type)));
            dm.Items.Add(new Drawer(null, "Date", new ChangeOrder(Model.Group.Kind.Temporal)));
            da = new Drawer(ImageFactory.GetInstance(Controler.Instance.Skin.SortIcon), ImageFactory.GetInstance(Controler.Instance.Skin.SortIcon_Sel), "", new OpenMenu(dm));
            top.Right.Add(da);

            Parent.Resize += new EventHandler(Parent_Resize);

            System.Drawing.Graphics g = Parent.CreateGraphics();
            bottom.SetControlSize(new Util.GraphicsWrapper(g));
            top.SetControlSize(new Util.GraphicsWrapper(g));
            // Placed from the full screen height at load time. Parent_Resize later uses the
            // parent's height instead.
            bottom.Top = Screen.PrimaryScreen.Bounds.Height - bottom.Height;
            // The bottom bar is sized a second time, after its Top is set.
            bottom.SetControlSize(new Util.GraphicsWrapper(g));
            // The Graphics is needed only for sizing, so it is released here.
            g.Dispose();
            top.Top = 0;

            // This menu is not attached to either bar: holding a row in the file list opens it.
            popupmenu = new DrawerMenu(this, "Tools");
            popupmenu.Items.Add(new Drawer(null, "Copy", new CopyFile()));
            popupmenu.Items.Add(new Drawer(null, "Paste", new PasteFile()));
            popupmenu.Items.Add(new Drawer(null, "Rename", new Rename()));
            popupmenu.Items.Add(new Drawer(null, "Properties", new FileProperties()));
            popupmenu.Items.Add(new Drawer(null, "Send using Bluetooth...", new SendBT()));
            popupmenu.Items.Add(new Drawer(null, "Delete", new DeleteFile()));
            
        }

        /// <summary>
        /// Keeps the bottom bar on the parent's bottom edge. The top bar stays at 0, and both bars
        /// are flagged with NeedLocation.
        /// </summary>
        void Parent_Resize(object sender, EventArgs e){
            bottom.Top = Parent.Height - bottom.Height;
            bottom.NeedLocation = true;
            top.NeedLocation = true;
        }

        /// <summary>
        /// Every move goes to both bars, top first.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            top.OnMouseMove(e);
            bottom.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            top.OnMouseDown(e);
            bottom.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            top.OnMouseUp(e);
            bottom.OnMouseUp(e);
        }
    }
}
