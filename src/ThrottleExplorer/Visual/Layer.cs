/*
 * Defines an abstract drawing layer that attaches to a parent `LayerListerner`, listens to the
 * parent's input events and forwards them to overridable hooks. Forwarding happens only while the
 * layer is `Visible`. Mouse input is further gated by a focus counter: a press inside `FocusArea`
 * raises it and a press outside clears it. `Paint` lets a subclass draw, clipped to `FocusArea`
 * when `Clip` is set. `Refresh` asks the parent to redraw that area. `Parent` must be assigned
 * before size, focus area, painting or input can work, since all of them read the parent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Visual
{
    public abstract class Layer
    {
        [DllImport("coredll.dll")]
        public static extern bool GetCursorPos(ref Point pt);

        private bool clip = true;

        public bool Clip
        {
            get { return clip; }
            set { clip = value; }
        }
        /// <summary>
        /// Despite being a `Rectangle`, this holds margins rather than an area; `FocusArea` turns
        /// it into real bounds using the parent's size.
        /// </summary>
        private Rectangle focusArea = new Rectangle(0, 0, 0, 0);

        public int Height
        {
            get { return this.Parent.Height; }
        }
        public int Width
        {
            get { return this.Parent.Width; }
        }
        public Rectangle FocusArea
        {
            // `Left` and `Top` give the origin, `Width` is cut from the parent's width, and `Top`
            // plus `Height` are cut from its height; with a 240x320 parent and margins
            // (10,20,30,40) this yields (10,20,210,260).
            get { return new Rectangle(focusArea.Left, focusArea.Top, Width - focusArea.Width, Height - focusArea.Top - focusArea.Height); }
        }
        public Rectangle FocusAreaMargins
        {
            get { return focusArea; }
            set { focusArea = value; }
        }
        private bool visible = true;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        private int focused = 0;

        public int Focused
        {
            get { return focused; }
            // Negative values clamp to 0, so repeated releases cannot drive the counter below
            // zero.
            set { if (value >= 0) focused = value; else focused = 0; }
        }
        private Item selectedItem = null;

        public Item SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }

        private LayerListerner parent = null;
        public LayerListerner Parent
        {
            get { return parent; }
            // The value must be non-null, because its events are subscribed immediately and a null
            // parent throws here.
            set
            {
                parent = value;
                parent.KeyUp += new KeyEventHandler(parent_KeyUp);
                parent.MouseDown += new MouseEventHandler(parent_MouseDown);
                parent.MouseUp += new MouseEventHandler(parent_MouseUp);
                parent.MouseMove += new MouseEventHandler(parent_MouseMove);
                parent.Click += new EventHandler(parent_Click);
                parent.Load += new EventHandler(parent_Load);
            }

        }

        #region Event Handling

        private void parent_Load(object sender, EventArgs e)
        {
            OnLoad();
        }

        private void parent_Click(object sender, EventArgs e)
        {
            if (Visible) OnClick();
        }

        private void parent_MouseDown(object sender, MouseEventArgs e)
        {
            if (Visible)
            {
                // Only presses inside the focus area start a drag; a press elsewhere drops all
                // focus, so later moves and releases are ignored.
                if (FocusArea.Contains(new Point(e.X, e.Y)))
                {
                    Focused++;
                    OnMouseDown(e);
                }
                else
                {
                    Focused = 0;
                }
            }
        }
        private void parent_MouseUp(object sender, MouseEventArgs e)
        {
            // A release is forwarded only after a press inside the area, and each release undoes
            // one press.
            if (Visible && Focused > 0)
            {
                OnMouseUp(e);
                Focused--;
            }
        }
        private void parent_MouseMove(object sender, MouseEventArgs e)
        {
            if (Visible && Focused > 0)
            {
                OnMouseMove(e);
            }
        }

        private void parent_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Visible) OnKeyPress(e);
        }

        private void parent_KeyUp(object sender, KeyEventArgs e)
        {
            // Key codes are cast to characters so subclasses handle key releases through the same
            // `OnKeyPress` hook; for example `Keys.Enter` (13) arrives as '\r'.
            if (Visible) OnKeyPress(new KeyPressEventArgs((char)e.KeyCode));
        }

        #endregion

        public void Paint(GraphicsWrapper gw)
        {
            if (Visible)
            {
                if (Clip)
                {
                    // The clip is cloned before narrowing so the caller's clipping can be restored
                    // once the subclass has drawn.
                    Region r = gw.Clip.Clone();
                    Region c = gw.Clip;
                    // Intersecting with `FocusArea` cuts off any subclass drawing that falls
                    // outside the layer's margins.
                    c.Intersect(this.FocusArea);
                    gw.Clip = c;
                    OnPaint(gw);
                    gw.Clip = r;
                    r.Dispose();
                    c.Dispose();
                }
                else OnPaint(gw);
            }
        }
        #region Events

        protected virtual void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e) { }

        protected virtual void OnMouseDown(MouseEventArgs e) { }

        protected virtual void OnMouseUp(MouseEventArgs e) { }

        protected virtual void OnMouseMove(MouseEventArgs e) { }

        protected virtual void OnPaint(GraphicsWrapper gw) { }

        protected virtual void OnClick() { }
        protected virtual void OnLoad() { }

        #endregion

        
        public void Refresh()
        {
            try
            {
                // When clipping, only the focus area is redrawn, matching what `Paint` can affect;
                // an unclipped layer may draw anywhere, so the whole parent is invalidated.
                if (Clip) Parent.Invalidate(this.FocusArea);
                else Parent.Invalidate();
            }
            catch (Exception) { }
        }

        public void Refresh(Rectangle r)
        {
            try
            {
                Parent.Invalidate(r);
            }
            catch (Exception) { }
        }
    }
}
