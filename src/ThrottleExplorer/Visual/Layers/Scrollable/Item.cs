/*
 * Draws one row of the file list at the place its Scrollable parent gave it. Rectangle turns the
 * list-relative Top and Height into screen coordinates using the parent's FocusArea and scroll
 * offset; OnPaint fills the selection colour, draws the image centred vertically, then the name.
 * With details shown, the name sits just above the row's middle and the description just below it,
 * split at a tab into a left part and a right-aligned part.
 */
using System.Drawing;
using System.IO;
using ThrottleExplorer.Util;
using ThrottleExplorer.Util.Images;

namespace ThrottleExplorer.Visual.Layers.Scrollable
{
    /// <summary>
    /// A row of the file list: icon, name and, with ShowDetails, its description. tag is the file
    /// or folder it stands for, null for "..".
    /// </summary>
    public class Item : Visual.Item
    {
        public FileSystemInfo tag;
        public string Text;
        public string Description;
        public ThrottleImage Image;
        public Action Action;
        /// <summary>
        /// Position and height in the list, counted from the list's first row.
        /// </summary>
        internal int Top, Height;

        public Item(FileSystemInfo tag, string text, string description, ThrottleImage image, Action action)
        {
            this.tag = tag;
            Text = text;
            Description = description;
            Image = image;
            Action = action;
        }

        public override Rectangle Rectangle
        {
            get
            {
                // Parent must be a Visual.Scrollable; the cast throws otherwise.
                Visual.Scrollable s = (Visual.Scrollable)Parent;
                Rectangle f = s.FocusArea;
                // E.g. a FocusArea top of 40, row Top 120 and ListStart 100 give a screen top of
                // 60.
                return new Rectangle(f.Left, f.Top + Top - s.ListStart, f.Width, Height);
            }
        }

        public override void OnPaint(GraphicsWrapper g)
        {
            Rectangle r = Rectangle;
            Util.Graphics.Skin skin = Controler.Instance.Skin;
            if (((Visual.Scrollable)Parent).LastSelectedItem == this)
                using (SolidBrush b = new SolidBrush(skin.SelectedColor)) g.FillRectangle(b, r);
            int x = r.Left + 2;
            if (Image != null)
            {
                Image.Draw(g, x, r.Top + (r.Height - (int)Image.Height) / 2, (int)Image.Width, (int)Image.Height);
                // Text starts 4 pixels after the image, or 2 pixels in from the left edge when
                // there is none.
                x += (int)Image.Width + 4;
            }
            int fh = (int)skin.ToolsFont.GetHeight();
            using (Brush brush = new SolidBrush(skin.ToolsFontColor))
            {
                // Without a description or with details off, the name is centred vertically and
                // the return skips the description; the using still disposes the brush.
                if (Description == null || !GlobalSettings.ShowDetails)
                {
                    g.DrawString(Text, skin.ToolsFont, brush, x, r.Top + (r.Height - fh) / 2);
                    return;
                }
                // The name's bottom sits at the row's middle, where the description line begins.
                g.DrawString(Text, skin.ToolsFont, brush, x, r.Top + r.Height / 2 - fh);
            }
            // Only the first two tab-separated parts are drawn; any further parts are ignored.
            string[] parts = Description.Split('\t');
            using (Brush detail = new SolidBrush(skin.ToolsFontDisabledColor))
            {
                g.DrawString(parts[0], skin.ToolsFont, detail, x, r.Top + r.Height / 2);
                if (parts.Length > 1)
                {
                    using (StringFormat right = new StringFormat())
                    {
                        right.Alignment = StringAlignment.Far;
                        // The right part is right-aligned in a box that ends 2 pixels before the
                        // row's right edge.
                        g.DrawString(parts[1], skin.ToolsFont, detail, new RectangleF(x, r.Top + r.Height / 2, r.Right - 2 - x, fh), right);
                    }
                }
            }
        }
    }
}
