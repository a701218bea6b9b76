/*
 * Base for drawable elements that belong to a Layer. The Visible flag gates both painting and
 * input. While an item is hidden, its private handlers and Paint do not call the overridable
 * hooks. Subclasses supply behaviour by overriding the hooks and the Rectangle bounds.
 */
using ThrottleExplorer.Util;
using System.Drawing;
using System.Windows.Forms;

namespace ThrottleExplorer.Visual
{
    public abstract class Item
    {
        public Layer Parent = null;
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        /// <summary>
        /// Only stores the flag here; subclasses may override it to attach meaning.
        /// </summary>
        public virtual bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
        /// <summary>
        /// Defaults to an empty rectangle at the origin, so an item that does not override it has
        /// zero bounds.
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get
            {
                return new Rectangle(0, 0, 0, 0);
            }
        }

        private bool visible = true;
        private bool locked = false;

        protected Item()
        {
            
        }

        /// <summary>
        /// Passes the event on to the matching hook only while the item is visible; the other
        /// handlers below do the same.
        /// </summary>
        private void parent_MouseDown(object sender, MouseEventArgs e)
        {
            if (Visible) OnMouseDown(e);
        }

        private void parent_MouseUp(object sender, MouseEventArgs e)
        {
            if (Visible) OnMouseUp(e);
        }

        private void parent_MouseMove(object sender, MouseEventArgs e)
        {
            if (Visible) OnMouseMove(e);
        }

        private void parent_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Visible) OnKeyPress(e);
        }

        /// <summary>
        /// This is the drawing entry point; a hidden item draws nothing and OnPaint is not called.
        /// </summary>
        public void Paint(GraphicsWrapper gw)
        {
            if (Visible) OnPaint(gw);
        }

        public virtual void OnKeyPress(KeyPressEventArgs e) { }
        public virtual void OnMouseDown(MouseEventArgs e) { }
        public virtual void OnMouseUp(MouseEventArgs e) { }
        public virtual void OnMouseMove(MouseEventArgs e) { }
        public virtual void OnPaint(GraphicsWrapper gw) { }
    }
}
