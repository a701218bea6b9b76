/*
 * Lays out a row of child drawers inside one parent layer. SetSize sums the children's widths and
 * takes the tallest height; OnPaint then places each child and paints it; mouse events go only to
 * the child under the pointer. Place rewrites each child's Parent, Left, Top and Height on every
 * paint, so hit tests use the positions from the last paint and a row that was never painted hits
 * nothing reliably.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Visual
{
    /// <summary>
    /// A menu row holding drawers of its own: ItemsLeft packed from its left edge, ItemsRight from
    /// its right edge. Each drawer is drawn and hit on its own.
    /// </summary>
    class DrawerBarExt : Drawer
    {
        public List<Drawer> ItemsLeft = new List<Drawer>();
        public List<Drawer> ItemsRight = new List<Drawer>();

        public DrawerBarExt(Layer parent) : base(null, "", null)
        {
            Parent = parent;
        }

        private IEnumerable<Drawer> All()
        {
            foreach (Drawer d in ItemsLeft) yield return d;
            foreach (Drawer d in ItemsRight) yield return d;
        }

        /// <summary>
        /// Unlocking the row unlocks every drawer in it.
        /// </summary>
        public override bool Locked
        {
            get { return base.Locked; }
            set
            {
                base.Locked = value;
                // Only unlocking spreads to the children; setting Locked to true leaves them as
                // they are.
                if (!value) foreach (Drawer d in All()) d.Locked = false;
            }
        }

        public override void SetSize(GraphicsWrapper g)
        {
            // Width is each child's width plus both its paddings, summed; Height is the tallest
            // child. E.g. children 20 and 30 wide with PaddingX 2 give Width 58.
            Width = 0;
            Height = 0;
            foreach (Drawer d in All())
            {
                // Children take the row's Parent before sizing, so they measure against the same
                // layer.
                d.Parent = Parent;
                d.SetSize(g);
                Width += d.Width + 2 * d.PaddingX;
                Height = System.Math.Max(Height, d.Height);
            }
        }

        public override void OnPaint(GraphicsWrapper g)
        {
            // The background covers the row's own padding on both sides as well as the children.
            if (back != null) back.Draw(g.GetHdc(), Left, Top, Width + 2 * PaddingX, Height);
            int x = Left + PaddingX;
            foreach (Drawer d in ItemsLeft)
            {
                Place(d, x);
                x += d.Width + 2 * d.PaddingX;
                d.Paint(g);
            }
            // Right items start from the far edge of the summed widths, and each moves left by its
            // full width before being placed, so the first in ItemsRight ends at the right edge
            // and later ones line up to its left.
            x = Left + PaddingX + Width;
            foreach (Drawer d in ItemsRight)
            {
                x -= d.Width + 2 * d.PaddingX;
                Place(d, x);
                d.Paint(g);
            }
        }

        private void Place(Drawer d, int x)
        {
            d.Parent = Parent;
            d.Left = x;
            d.Top = Top;
            // Each child takes the full row height so a press anywhere in its column hits it.
            d.Height = Height;
        }

        private static bool Hit(Drawer d, MouseEventArgs e)
        {
            // Comparisons are strict, so a pointer exactly on a child's border hits nothing; the
            // width tested includes both paddings, matching the space OnPaint gives the child.
            return e.Y > d.Top && e.Y < d.Top + d.Height && e.X > d.Left && e.X < d.Left + d.Width + 2 * d.PaddingX;
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            foreach (Drawer d in All())
                if (Hit(d, e)) d.OnMouseDown(e);
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            foreach (Drawer d in All())
            {
                // Moving off a child unlocks it even while the pointer is still held.
                if (Hit(d, e)) d.OnMouseMove(e);
                else d.Locked = false;
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            foreach (Drawer d in All())
                if (Hit(d, e)) d.OnMouseUp(e);
            // Unlocking the row here also unlocks every child through the Locked setter.
            Locked = false;
        }
    }
}
