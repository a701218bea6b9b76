/*
 * Lays out and paints a vertical popup menu of Drawer rows at a requested point, and passes mouse
 * events to the row under the pointer. Show stores the position and makes the group the parent
 * layer's selected item. OnPaint draws only while the group is still selected, and OnMouseUp
 * deselects it, so one release closes the menu. Each paint recomputes the row positions, moving
 * the menu back inside the layer or centering it.
 */
using System;
using System.Collections.Generic;
using ThrottleExplorer.Util.Images;
using System.Drawing;

namespace ThrottleExplorer.Visual {
    class DrawerGroup:Item {
        private int Top, Left;
        public List<Drawer> Items = new List<Drawer>();

        public DrawerGroup(Layer Parent){
            this.Parent = Parent;
        }
        public void Show(int X, int Y) {
            Left = X;
            Top = Y;
            Parent.SelectedItem = this;
        }
        public override void OnPaint(Util.GraphicsWrapper g) {
            if (Parent.SelectedItem == this) {
                int l = Left;
                // Every row takes its height from the skin's sort icon, and the image is disposed
                // right after its height is read.
                ThrottleImage im = ImageFactory.GetInstance(Controler.Instance.Skin.SortIcon);
                int h = (int)im.Height;im.Dispose();
                int t = Top;
                int menuHeight = 0, menuWidth = 0;
                // First pass: sizes each row and sums the menu height and the widest row, which
                // the clamping below needs before anything is drawn.
                foreach (Drawer od in Items) {
                    od.Parent = Parent;
                    if (od.back == null) od.back = ImageFactory.GetInstance(Controler.Instance.Skin.MenuOptionBack);
                    od.SetSize(g);
                    od.Top = t;
                    od.Height = h;
                    t += od.Height;

                    od.Left = l;
                    menuHeight += od.Height;
                    menuWidth = Math.Max(menuWidth, od.Width);
                }

                // Example: with Top 300, menuHeight 200 and a focus-area bottom of 400, Top
                // becomes 200. A menu taller than that area makes Top negative.
                if (Top + menuHeight > Parent.FocusArea.Bottom) {
                    Top = Parent.FocusArea.Bottom - menuHeight;
                }

                // Assumes Items holds at least one row. Shifts the menu left when it would pass the
                // right edge.
                if (l + menuWidth + Items[0].PaddingX * 2 > Parent.Width) {
                    Left = Parent.Width - menuWidth - Items[0].PaddingX * 2;
                }
                l = Left;

                t = Top;
                // A negative position, meaning a menu larger than the layer, is replaced by a
                // centered one.
                if (l < 0) l = (Parent.Width - menuWidth - Items[0].PaddingX * 2) / 2;
                if (t < 0) t = (Parent.Height - menuHeight) / 2;

                foreach (Drawer od in Items) {
                    od.Top = t;
                    t += od.Height;

                    od.Left = l;
                    // Every row is widened to the widest row so the rows line up under one frame.
                    od.Width = menuWidth;
                    od.Paint(g);
                }
                // The frame runs from the first row's top-left corner to the last row's bottom.
                // Its width is the row width plus padding on both sides.
                Rectangle r = new Rectangle(Items[0].Left, Items[0].Top, Items[Items.Count - 1].Width + 2 * Items[Items.Count - 1].PaddingX, Items[Items.Count - 1].Top + Items[Items.Count - 1].Height - Items[0].Top);
                using (Pen p = new Pen(Controler.Instance.Skin.MenuFrameColor)) g.DrawRectangle(p, r);
            }
        }
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
            // The hit test uses strict inequalities, so a point exactly on a row edge reaches no
            // row.
            foreach (Drawer o in Items)
                if (e.Y>o.Top && e.Y<o.Top+o.Height && e.X>o.Left && e.X<o.Left+o.Width)                     
                o.OnMouseDown(e);
            Parent.Refresh();
        }
        public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
            foreach (Drawer o in Items) {
                // Clears Locked on every row before the row under the pointer gets the move event.
                o.Locked = false;
                if (e.Y > o.Top && e.Y < o.Top + o.Height && e.X > o.Left && e.X < o.Left + o.Width)
                   o.OnMouseMove(e);
            }
            Parent.Refresh();
        }
        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
            // Deselects before dispatching, so the menu closes even when no row is hit.
            if (Parent.SelectedItem==this) Parent.SelectedItem = null;
            foreach (Drawer o in Items)
                if (e.Y > o.Top && e.Y < o.Top + o.Height && e.X > o.Left && e.X < o.Left + o.Width)
                    o.OnMouseUp(e);
            Parent.Refresh();
        }
        public void Clear() {
            // Assigns a new list instead of emptying the old one, so other holders of the old list
            // keep its rows.
            Items = new List<Drawer>();
        }
   }
}
