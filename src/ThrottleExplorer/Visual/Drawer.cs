/*
 * A toolbar or menu entry that shows an optional image and label. On release it runs an Action,
 * or, if it holds child Drawers, it pops them open as a framed list. The list opens downward when
 * the entry sits at the top of the screen and upward otherwise. Locked marks an entry as pressed
 * or open, and the mouse handlers set and clear it on the entry and its children, pushing repaints
 * through Parent.Refresh. SetSize must run before painting, because OnPaint reads the sizes and
 * measured text it stores. Separator is a one-pixel line between entries that ignores presses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ThrottleExplorer.Util.Images;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Visual
{
    class Drawer : Item
    {
        /// <summary>
        /// A non-empty list makes this entry a popup opener instead of an action button.
        /// </summary>
        public List<Drawer> Items = new List<Drawer>();

        /// <summary>
        /// Drawn across the full padded width. Children without one get the skin's MenuOptionBack
        /// when the popup is laid out.
        /// </summary>
        public ThrottleImage back=null;
        private ThrottleImage Image = null;
        private ThrottleImage ImageSel = null;
        public string Text = "";
        /// <summary>
        /// Padding applied on each side: the drawn width is Width + 2 * PaddingX. The constructor
        /// zeroes it when there is no text.
        /// </summary>
        public int PaddingX = Controler.Instance.Skin.MenuPaddings;

        /// <summary>
        /// Content width without padding.
        /// </summary>
        private int width;      //Size used to draw
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        private int height;
        public virtual int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        private int left;
        public int Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }
        private int top;
        public int Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        /// <summary>
        /// Run on release only when CanBeRunned returns true. It also decides the disabled text
        /// color.
        /// </summary>
        private Action Action;
        /// <summary>
        /// True while the last move was inside this entry's box; cleared on release.
        /// </summary>
        private bool over = false;

        /// <summary>
        /// Text size measured by SetSize and reused by OnPaint to center the label vertically.
        /// </summary>
        SizeF sf;
        /// <summary>
        /// Height is the larger of image and text height, and width is image width plus text width.
        /// For example, a 16x16 image with 40x13 text gives 56x16. The 2-pixel gap that OnPaint
        /// adds after the image is not counted.
        /// </summary>
        public virtual void SetSize(GraphicsWrapper g)
        {
            Width = 0;
            Height = 0;
            if (Image != null)
            {
                Height = (int)Image.Height;
                Width = (int)Image.Width;
            }

            if (Text != "")
            {
                sf = g.MeasureString(Text, Controler.Instance.Skin.ToolsFont);
                Height = Math.Max(Height, (int)sf.Height);
                Width += (int)sf.Width;
            }
        }
        public override void OnPaint(GraphicsWrapper g)
        {
            bool isOpen = false;
            // An entry whose action opens a menu stays highlighted while the menu layer's selected
            // item is that action's dg.
            if (this.Action is Core.OpenMenu)
                isOpen = Visual.Layers.Menu.Instance.SelectedItem == (this.Action as Core.OpenMenu).dg;

            if (back!=null) back.Draw(g.GetHdc(), Left, Top, Width + 2 * PaddingX, Height);
            int w = PaddingX;

            // Highlighted when its menu is open, or when pressed and either a leaf or under the
            // pointer, as long as its action is absent or runnable.
            if (isOpen || (Locked && (Items.Count == 0 || over) && (this.Action == null || this.Action.CanBeRunned())))
            {
                // With no selected image, the whole padded box is filled with the skin's selected
                // color.
                if(ImageSel ==null)
                    using (SolidBrush b = new SolidBrush(Controler.Instance.Skin.SelectedColor)) g.FillRectangle(b, new Rectangle(Left, Top, Width + 2 * PaddingX, Height));
                else
                {
                    ImageSel.Draw(g.GetHdc(), Left + w, Top + (Height - (int)Image.Height) / 2);
                    // w moves past the image plus a 2-pixel gap, so the text starts after it.
                    w += (int)Image.Width + 2;
                }
            }
            else
            {
                if (Image != null)
                {
                    Image.Draw(g.GetHdc(), Left + w, Top + (Height - (int)Image.Height) / 2);
                    w += (int)Image.Width + 2;
                }
            }

            if (Text != "")
            {
                // Text uses the disabled color when the action exists but cannot run.
                if(this.Action==null || this.Action.CanBeRunned())
                    using (SolidBrush b = new SolidBrush(Controler.Instance.Skin.ToolsFontColor)) g.DrawString(Text, Controler.Instance.Skin.ToolsFont, b, w + Left, Top + (Height - (int)sf.Height) / 2);
                else
                    using (SolidBrush b = new SolidBrush(Controler.Instance.Skin.ToolsFontDisabledColor)) g.DrawString(Text, Controler.Instance.Skin.ToolsFont, b, w + Left, Top + (Height - (int)sf.Height) / 2);
            }
            // Children are laid out and drawn only while this opener is locked.
            if (Items.Count > 0 && Locked)
            {
                Rectangle r;

                // Top == 0 means the entry is at the top edge, so the list hangs below it.
                // Otherwise the list stacks upward from its top.
                if (Top == 0)
                {
                    //Down Version
                    int y = Top + Height;
                    // w2 is the widest child, at least this entry's own width, and every child is
                    // given that width so the list is even.
                    int w2 = Width;
                    foreach (Drawer d in Items)
                    {
                        d.Parent = this.Parent;
                        if (d.back==null) d.back = ImageFactory.GetInstance(Controler.Instance.Skin.MenuOptionBack);
                        d.SetSize(g);
                        d.Top = y;
                        // The skin's option height overrides what SetSize computed.
                        d.Height = Controler.Instance.Skin.MenuOptionHeight;
                        y += d.Height;
                        d.Left = Left;
                        w2 = Math.Max(w2, d.Width);
                    }
                    foreach (Drawer d in Items)
                    {
                        d.Width = w2;
                        d.Paint(g);
                    }
                    // The frame spans from the first child's top to the bottom of the last child.
                    r = new Rectangle(Items[0].Left, Items[0].Top, Items[0].Width + 2 * Items[0].PaddingX, Items[Items.Count - 1].Top + Items[Items.Count - 1].Height - Items[0].Top);


                }
                else
                {
                    //Up version
                    int y = Top;
                    int w2 = Width;
                    foreach (Drawer d in Items)
                    {
                        if (d.back == null) d.back = ImageFactory.GetInstance(Controler.Instance.Skin.MenuOptionBack);
                        d.SetSize(g);
                        d.Height = Controler.Instance.Skin.MenuOptionHeight;
                        // y moves up before being assigned, so the first child sits directly above
                        // the entry and later ones above it.
                        y -= d.Height;
                        d.Top = y;
                        d.Left = Left;
                        w2 = Math.Max(w2, d.Width);
                    }
                    foreach (Drawer d in Items)
                    {
                        d.Width = w2;
                        // Children that would run past the parent's right edge are shifted left.
                        // With parent width 240, Left 200, width 60 and padding 4, 268 > 240, so
                        // Left becomes 172, never below 0.
                        if (d.Left + d.Width + 2 * d.PaddingX > Parent.Width)
                        {
                            d.Left = Parent.Width - d.Width - 2 * d.PaddingX;
                            if (d.Left < 0) d.Left = 0;
                        }
                        d.Paint(g);
                    }
                    // In the upward list the last child is topmost, so the frame starts there.
                    r = new Rectangle(Items[Items.Count - 1].Left, Items[Items.Count - 1].Top, Items[0].Width + 2 * Items[0].PaddingX, Items[0].Top + Items[0].Height - Items[Items.Count - 1].Top);
                }
                
                using (Pen p = new Pen(Controler.Instance.Skin.MenuFrameColor)) g.DrawRectangle(p, r);
            }
        }

        /// <summary>
        /// Uses the same image for the normal and selected states.
        /// </summary>
        public Drawer(ThrottleImage image, string text,Action action): this(image, image,text, action)
        {
        }
        public Drawer(ThrottleImage image, ThrottleImage imagesel, string text, Action action)
        {
            Image = image;
            ImageSel = imagesel;
            Text = text;
            Action = action;
            // Image-only entries get no padding.
            if (Text == null || Text == "") PaddingX = 0;
        }
        public virtual void Refresh()
        {
            // Repaints only this entry's padded box.
            Parent.Refresh(new Rectangle(Left, Top, Width + 2 * PaddingX, Height));
        }

        #region Events
        /// <summary>
        /// A press locks the entry, and hadPopup is true whenever it has children. OnMouseMove then
        /// updates hover and child state. Pressing again on an opener that is already the parent's
        /// selected item closes it: it is unlocked, deselected and repainted.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            bool hadPopup=false;
            Locked = true;
            if (Locked && Items.Count > 0) hadPopup = true;
            OnMouseMove(e);

            //If item has sub menu
            if (hadPopup && Parent.SelectedItem == this && e.Y > Top && e.Y < Top + Height && e.X > Left && e.X < Left + Width)
            {
                //Unlock it but leave it
                Locked = false;
                Parent.SelectedItem = null;
                Parent.Refresh();
            }
        }
        /// <summary>
        /// Inside its own box, the first move locks the entry, and later moves unlock and refresh
        /// all children. Outside, while locked, the child under the pointer is locked and receives
        /// OnMouseDown, while the others are unlocked. Each change refreshes only the affected
        /// child.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs e)
        {
            over = false;
            if (e.Y > Top && e.Y < Top + Height && e.X > Left && e.X < Left + Width)
            {
                over = true;
                //Il mouse è sopra il menu
                if (!Locked) Locked = true;
                else
                    foreach (Drawer d in Items)
                    {
                        d.Locked = false;
                        d.Parent = Parent;
                        d.Refresh();
                    }
            }
            else
            {
                if (Locked)
                    foreach (Drawer d in Items)
                    {
                        // Child hit tests include the padding; this entry's own test uses Width
                        // alone.
                        if (e.Y > d.Top && e.Y < d.Top + d.Height && e.X > d.Left && e.X < d.Left + d.Width + 2 * d.PaddingX)
                        {
                            //Il mouse è sull'item
                            if (!d.Locked)
                            {
                                d.Locked = true;
                                d.Parent = Parent;
                                d.Refresh();
                            }
                            d.OnMouseDown(e);
                        }
                        else
                        {
                            //Il mouse NON è sull'item
                            if (d.Locked)
                            {
                                d.Locked = false;
                                d.Parent = Parent;
                                d.Refresh();
                            }
                        }
                    }
            }
        }
        /// <summary>
        /// Releasing an opener on itself selects it in the parent if locked, keeping the popup
        /// open, or deselects it if already unlocked. Releasing elsewhere closes the popup and
        /// forwards the release to the child under the pointer, which runs its own action. A locked
        /// leaf unlocks and runs its action when runnable.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            over = false;
            if (Items.Count > 0)
            {
                if (e.Y > Top && e.Y < Top + Height && e.X > Left && e.X < Left + Width)
                {
                    //Mi trovo sopra all'opzione all'interno del menu
                    if (Locked) //Ovvero il menu popup va aperto
                    {
                        if (Parent.SelectedItem == null) Parent.SelectedItem = this;
                    }
                    else //Sto chiudendo il menu
                    {
                        if (Parent.SelectedItem == this) Parent.SelectedItem = null;
                        Parent.Refresh();
                    }
                }
                else
                {
                    Locked = false;
                    if (Parent.SelectedItem == this) Parent.SelectedItem = null;
                    foreach (Drawer d in Items)
                    {
                        //Il mouse è sull'item?
                        if (e.Y > d.Top && e.Y < d.Top + d.Height && e.X > d.Left && e.X < d.Left + d.Width + 2 * d.PaddingX)
                            d.OnMouseUp(e);
                    }
                    Parent.Refresh();
                }
            }
            else if (Locked)
            {
                Locked = false;
                if (Action!=null && Action.CanBeRunned()) Action.Execute();
            }
            // Every child is unlocked after any release.
            foreach (Drawer d in Items)
            {
                d.Locked = false;
            }
        }

        public void Clear()
        {
            // Replaces the list instead of emptying it, so any caller holding the old list keeps
            // its entries.
            Items = new List<Drawer>();
        }
        #endregion Events


        /// <summary>
        /// One-pixel rule drawn between menu entries.
        /// </summary>
        public class Separator : Drawer
        {
            /// <summary>
            /// Fixed at 1, and the setter ignores writes, so popup layout cannot stretch a
            /// separator.
            /// </summary>
            public override int Height
            {
                get
                {
                    return 1;
                }
                set
                { }
            }

            public Separator() : base(null, null, null)
            {
                // The base constructor zeroed the padding for the missing text, so the separator
                // spans the same padded width as its neighbors.
                PaddingX = Controler.Instance.Skin.MenuPaddings;
            }
            public override void OnPaint(GraphicsWrapper g)
            {
                using (Pen p = new Pen(Controler.Instance.Skin.SeparatorColor)) g.DrawLine(p, Left, Top, Left + Width + 2 * PaddingX, Top);
            }
            /// <summary>
            /// Presses are ignored, so a separator never locks or runs anything.
            /// </summary>
            public override void OnMouseDown(MouseEventArgs e)
            {
            }
        }
    }
}
