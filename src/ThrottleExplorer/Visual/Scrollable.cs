/*
 * Holds the rows and groups of the file list, gives each a list-relative position in ApplyLayout,
 * and paints only those inside FocusArea, offset by ListStart. Painting and hit tests read the
 * positions ApplyLayout stores, so it must run after rows or groups change. Pointer input drives a
 * small state machine: a press records the row or group under it and starts a one-second hold
 * timer; moving past DragThreshold makes it a drag that scrolls; release then starts the inertia
 * timer, opens the popup menu after a hold, folds a group, or selects and runs a row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ThrottleExplorer.Util;
using ThrottleExplorer.Util.Images;
using ThrottleExplorer.Visual.Layers.Scrollable;

namespace ThrottleExplorer.Visual
{
    /// <summary>
    /// The file list: ungrouped rows first, then titled groups. It scrolls with the finger and goes
    /// on moving after release, slowed by GlobalSettings.Friction. A tap runs a row's action or
    /// folds a group; holding a row still selects it and opens the file menu on release.
    /// </summary>
    public class Scrollable : Layer
    {
        /// <summary>
        /// Pixels the pointer must move before a press becomes a drag.
        /// </summary>
        const int DragThreshold = 8;

        /// <summary>
        /// Rows outside any group; they are laid out and painted before every group.
        /// </summary>
        private List<Layers.Scrollable.Item> items = new List<Layers.Scrollable.Item>();
        public List<Group> groups = new List<Group>();
        /// <summary>
        /// Set by a tap or a hold on a row; Item paints this row in the selection colour.
        /// </summary>
        public Layers.Scrollable.Item LastSelectedItem = null;

        /// <summary>
        /// Backing value of ListStart; assign through ListStart to keep it clamped.
        /// </summary>
        private int listStart = 0;
        /// <summary>
        /// Total height of all laid-out rows and titles, set by ApplyLayout.
        /// </summary>
        private int listHeight = 0;

        private Timer scrollTimer = new Timer();
        private Timer holdTimer = new Timer();
        private Point down;
        /// <summary>
        /// Pointer height at the previous move, so each move scrolls by its own delta.
        /// </summary>
        private int lastY;
        /// <summary>
        /// Pixels per step; the last drag move sets it and the inertia timer then decays it.
        /// </summary>
        private float speed;
        /// <summary>
        /// dragging means the press has moved past DragThreshold; held means the hold timer fired
        /// before release.
        /// </summary>
        private bool dragging, held;
        private Layers.Scrollable.Item downItem;
        private Group downGroup;

        public Scrollable()
        {
            // Inertia steps every 40 ms; a press must stay still for 1000 ms to count as held.
            scrollTimer.Interval = 40;
            scrollTimer.Tick += new EventHandler(scrollTimer_Tick);
            holdTimer.Interval = 1000;
            holdTimer.Tick += new EventHandler(holdTimer_Tick);
        }

        /// <summary>
        /// Pixels scrolled from the top; kept within the height the rows fill.
        /// </summary>
        public int ListStart
        {
            get { return listStart; }
            // E.g. listHeight 500 and a 300-pixel FocusArea allow 0 to 200; when the rows are
            // shorter than the area the upper bound is negative and Max makes it 0.
            set { listStart = Math.Max(0, Math.Min(value, listHeight - FocusArea.Height)); }
        }

        public void Clear()
        {
            // Disposes the images of collapsed groups' rows too, before the lists that reach them
            // are cleared.
            foreach (Layers.Scrollable.Item it in Rows(true))
                if (it.Image != null) it.Image.Dispose();
            items.Clear();
            groups.Clear();
            LastSelectedItem = null;
            scrollTimer.Enabled = false;
            holdTimer.Enabled = false;
            // Set directly, skipping the clamp, since the list is empty now.
            listStart = 0;
            listHeight = 0;
        }

        /// <summary>
        /// Ungrouped rows, then the rows of each group; those of collapsed groups only when
        /// collapsedToo.
        /// </summary>
        internal IEnumerable<Layers.Scrollable.Item> Rows(bool collapsedToo)
        {
            foreach (Layers.Scrollable.Item it in items) yield return it;
            foreach (Group gr in groups)
                if (collapsedToo || gr.Visible)
                    foreach (Layers.Scrollable.Item it in gr.Items) yield return it;
        }

        /// <summary>
        /// Sets Parent without adding the row anywhere, for callers that put it into a group's
        /// Items; Item's Rectangle needs that Parent.
        /// </summary>
        public Layers.Scrollable.Item CreateItem(FileSystemInfo tag, string text, string description, ThrottleImage image, Action action)
        {
            Layers.Scrollable.Item it = new Layers.Scrollable.Item(tag, text, description, image, action);
            it.Parent = this;
            return it;
        }

        public Layers.Scrollable.Item AddItem(FileSystemInfo tag, string text, string description, ThrottleImage image, Action action)
        {
            Layers.Scrollable.Item it = CreateItem(tag, text, description, image, action);
            items.Add(it);
            return it;
        }

        public Group AddGroup(string name)
        {
            Group gr = new Group(name);
            groups.Add(gr);
            return gr;
        }

        /// <summary>
        /// Expands every group, or collapses every group when collapse is true.
        /// </summary>
        public void SetColapsed(bool collapse)
        {
            foreach (Group gr in groups) gr.Visible = !collapse;
            ApplyLayout();
        }

        /// <summary>
        /// Places every row and group title one below the other; rows of a collapsed group take no
        /// room.
        /// </summary>
        public void ApplyLayout()
        {
            // All heights here follow the skin font's height.
            int fh = (int)Controler.Instance.Skin.ToolsFont.GetHeight();
            int y = 0;
            foreach (Layers.Scrollable.Item it in items) y = Place(it, y, fh);
            foreach (Group gr in groups)
            {
                gr.Top = y;
                // A group title is one line of text plus 6 pixels.
                gr.Height = fh + 6;
                y += gr.Height;
                if (gr.Visible)
                    foreach (Layers.Scrollable.Item it in gr.Items) y = Place(it, y, fh);
            }
            listHeight = y;
            // Re-clamps the scroll offset, since folding a group can make the list shorter than
            // the current offset allows.
            ListStart = listStart;
        }

        private static int Place(Layers.Scrollable.Item it, int y, int fh)
        {
            it.Top = y;
            // A row is as tall as its image or two lines of text, whichever is larger, plus 4;
            // e.g. a 16-pixel font and a 32-pixel image give 36.
            it.Height = Math.Max(it.Image == null ? 0 : (int)it.Image.Height, 2 * fh) + 4;
            return y + it.Height;
        }

        protected override void OnPaint(GraphicsWrapper gw)
        {
            Rectangle f = FocusArea;
            Util.Graphics.Skin skin = Controler.Instance.Skin;
            foreach (Layers.Scrollable.Item it in items) PaintRow(it, gw, f);
            foreach (Group gr in groups)
            {
                // A group title is drawn only when it overlaps FocusArea, with its name 3 pixels
                // below its top and a rule on its last pixel line.
                int y = f.Top + gr.Top - listStart;
                if (y < f.Bottom && y + gr.Height > f.Top)
                {
                    using (SolidBrush b = new SolidBrush(skin.ToolsFontColor)) gw.DrawString(gr.Name, skin.ToolsFont, b, f.Left + 4, y + 3);
                    using (Pen p = new Pen(skin.MenuFrameColor)) gw.DrawLine(p, f.Left, y + gr.Height - 1, f.Right, y + gr.Height - 1);
                }
                if (gr.Visible)
                    foreach (Layers.Scrollable.Item it in gr.Items) PaintRow(it, gw, f);
            }
        }

        private void PaintRow(Layers.Scrollable.Item it, GraphicsWrapper gw, Rectangle f)
        {
            Rectangle r = it.Rectangle;
            // Rows wholly above or below FocusArea are skipped.
            if (r.Top < f.Bottom && r.Bottom > f.Top) it.Paint(gw);
        }

        /// <summary>
        /// Finds the row or the group title at screen height Y.
        /// </summary>
        private void HitTest(int Y, out Layers.Scrollable.Item item, out Group group)
        {
            item = null;
            group = null;
            // Converts the screen height to a list height; after ApplyLayout, row and title ranges
            // never overlap, so at most one of item and group is set.
            int y = Y - FocusArea.Top + listStart;
            foreach (Layers.Scrollable.Item it in Rows(false))
                if (y >= it.Top && y < it.Top + it.Height) item = it;
            foreach (Group gr in groups)
                if (y >= gr.Top && y < gr.Top + gr.Height) group = gr;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A new press stops any inertia still running.
            scrollTimer.Enabled = false;
            speed = 0;
            down = new Point(e.X, e.Y);
            lastY = e.Y;
            dragging = false;
            held = false;
            HitTest(e.Y, out downItem, out downGroup);
            // The hold timer runs only over a row, not over a title or empty space.
            holdTimer.Enabled = downItem != null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only vertical distance counts; once dragging, the hold is cancelled and release does
            // none of the tap actions.
            if (!dragging && Math.Abs(e.Y - down.Y) > DragThreshold)
            {
                dragging = true;
                holdTimer.Enabled = false;
            }
            if (dragging)
            {
                // Dragging upward gives a positive speed and scrolls further down the list; e.g. a
                // move from 200 to 190 with Acceleration 1.5 scrolls 15 pixels.
                speed = (lastY - e.Y) * GlobalSettings.Acceleration;
                lastY = e.Y;
                ListStart = listStart + (int)speed;
                Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            holdTimer.Enabled = false;
            if (dragging)
            {
                // Inertia starts only if the last move's speed truncates to a non-zero step.
                scrollTimer.Enabled = (int)speed != 0;
            }
            else if (held)
            {
                // After a hold, holdTimer_Tick has already selected the row; the menu opens at the
                // press point.
                DrawerMenu menu = Controler.Instance.w.ToolsLayer.popupmenu;
                menu.Show(down.X, down.Y);
                menu.Parent.Refresh();
            }
            else if (downGroup != null)
            {
                // A tap on a title toggles its group and lays the list out again before
                // repainting.
                downGroup.Visible = !downGroup.Visible;
                ApplyLayout();
                Refresh();
            }
            else if (downItem != null)
            {
                // The row is selected before its action runs, so the action can read the
                // selection.
                LastSelectedItem = downItem;
                Refresh();
                if (downItem.Action != null && downItem.Action.CanBeRunned()) downItem.Action.Execute();
            }
        }

        private void holdTimer_Tick(object sender, EventArgs e)
        {
            // Fires once per press; the next press restarts it.
            holdTimer.Enabled = false;
            held = true;
            LastSelectedItem = downItem;
            Refresh();
        }

        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            // E.g. speed 20 with Friction 0.5 scrolls 10, 5, 2 and 1 pixels, then 0.625 truncates
            // to 0 and the timer stops; it also stops when the clamp keeps the list from moving.
            speed *= GlobalSettings.Friction;
            int before = listStart;
            ListStart = listStart + (int)speed;
            if ((int)speed == 0 || listStart == before) scrollTimer.Enabled = false;
            Refresh();
        }
    }
}
