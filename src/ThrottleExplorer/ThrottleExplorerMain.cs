/*
 * Hosts the full-screen window that stacks the visual layers (background, scrollable file list,
 * drawer toolbars and menu). It paints them through an off-screen back buffer and routes mouse
 * input to any layer that has a selected item. The constructor builds the layer list in paint
 * order and makes this form each layer's parent through LayerListerner, which forwards events,
 * invalidation, size and Invoke to the form. OnLoad then sets the file list's focus margins from
 * the toolbar heights and asks the shared controller to load the root folder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using ThrottleExplorer.Visual.Layers;
using ThrottleExplorer.Util.Images;
using ThrottleExplorer.Util;
using ThrottleExplorer.Core;
using ThrottleExplorer.Visual;

namespace ThrottleExplorer
{
    public class ThrottleExplorerMain : Form, LayerListerner
    {
        /// <summary>
        /// P/Invoke into the Windows CE core library's ShowWindow.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// 6 is the Win32 SW_MINIMIZE show command.
        /// </summary>
        const int SW_MINIMIZED = 6;

        /// <summary>
        /// OnLoad reads ToolsLayer.top and ToolsLayer.bottom heights to set this layer's margins.
        /// </summary>
        public Scrollable FilesLayer;
        public Drawers ToolsLayer;

        public void Minimize()
        {
            ShowWindow(this.Handle,SW_MINIMIZED);
        }

        #region some stuff
        /// <summary>
        /// Layers in paint order, so later entries are drawn over earlier ones. In the mouse
        /// handlers every layer holding a selected item receives the event.
        /// </summary>
        private List<Layer> layers = new List<Layer>();
        /// <summary>
        /// Off-screen bitmap and its Graphics, rebuilt by OnPaint whenever the form size changes.
        /// </summary>
        private BackBuffer bm = null;
        /// <summary>
        /// Point where the last mouse press began, compared in OnMouseUp to detect a long vertical
        /// drag.
        /// </summary>
        private Point p = Point.Empty;
        #endregion some stuff
        #region Events
        /// <summary>
        /// Skipping the erase avoids flicker, since OnPaint covers the whole form from the back
        /// buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Stop the back from repainting itself.
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Margins go top and bottom: the drawer bars' real heights replace the provisional 30
            // pixels set in the constructor.
            FilesLayer.FocusAreaMargins = new Rectangle(0, ToolsLayer.top.Height, 0, ToolsLayer.bottom.Height);            
            Visual.Layers.Menu.Instance.FocusAreaMargins = new Rectangle(0, 0, 0, 0);            
            // "\\" is the file system root on the device.
            Controler.Instance.LoadFolder("\\");
        }
        protected override void OnPaint(PaintEventArgs e)
        {

            // A missing buffer or one of the wrong size is replaced, e.g. after the form changes
            // from 240x320 to 320x240.
            if (bm == null
                || bm.bm.Height != this.Height
                || bm.bm.Width != this.Width)
            {
                if (bm != null)
                {
                    lock (bm)
                    {
                        bm.Dispose();
                        bm = null;
                    }
                }
                bm = new BackBuffer(new Bitmap(this.Width, this.Height));
            }
            // The invalid area is applied as clip to both the buffer and the screen, so layers
            // only redraw what changed.
            Region r = e.Graphics.Clip;
            r.Intersect(e.ClipRectangle);
            bm.G.Clip = r;
            e.Graphics.Clip = r;

            Item selectedItem = null;
            foreach (Layer l in layers)
                if (l.SelectedItem != null) selectedItem = l.SelectedItem;

            // Fast path: when the invalid area is exactly the selected item's rectangle, only that
            // item is repainted. If several layers have a selection, the last one in the list
            // wins.
            if (selectedItem != null && e.ClipRectangle.Equals(selectedItem.Rectangle))
            {
                selectedItem.Paint(bm.G);
            }
            else
            {
                foreach (Layer l in layers)
                    l.Paint(bm.G);
            }
            // The whole buffer is copied, but the clip limits the screen update to the invalid
            // region.
            e.Graphics.DrawImage(bm.bm, 0,0);
            // Both Graphics keep their own copy of the clip, so the region can go.
            r.Dispose();

        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            p = new Point(e.X,e.Y);
            // Capturing keeps move and up events coming while the finger leaves the form.
            APIs.SetCapture(this.Handle);
            bool done = false;
            foreach (Layer l in layers)
            {
                if (l.SelectedItem != null)
                {
                    done = true;
                    l.SelectedItem.OnMouseDown(e);
                }
            }
            // With no selected item, the base raises MouseDown, which layers receive through
            // LayerListerner.
            if (!done) base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool done = false;
            foreach (Layer l in layers)
            {
                if (l.SelectedItem != null)
                {
                    done = true;
                    l.SelectedItem.OnMouseMove(e);
                }
            }
            if (!done) base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A press that starts in the top toolbar and travels more than 80% of the height
            // minimizes the app. On a 320-pixel form that is over 256 pixels.
            if (p.Y < ToolsLayer.top.Height && Math.Abs(e.Y - p.Y) > this.Height*0.8)
            {
                //Fai Alt+Tab
                new Minimize().Execute();
            }
            bool done = false;
            foreach (Layer l in layers)
            {
                if (l.SelectedItem != null)
                {
                    done = true;
                    l.SelectedItem.OnMouseUp(e);
                }
            }
            if (!done) base.OnMouseUp(e);

            // Releases the capture taken in OnMouseDown.
            APIs.ReleaseCapture();
        }
        #endregion Events

        #region Implementation of LayerListerner
        /// <summary>
        /// Explicit interface events forward to the form's own events, so layers subscribe directly
        /// on the form.
        /// </summary>
        event MouseEventHandler LayerListerner.MouseDown { add { MouseDown += value; } remove { MouseDown -= value; } }

        event MouseEventHandler LayerListerner.MouseUp { add { MouseUp += value; } remove { MouseUp -= value; } }
        event MouseEventHandler LayerListerner.MouseMove { add { MouseMove += value; } remove { MouseMove -= value; } }
        event KeyPressEventHandler LayerListerner.KeyPress { add { KeyPress += value; } remove { KeyPress -= value; } }
        event KeyEventHandler LayerListerner.KeyUp { add { KeyUp += value; } remove { KeyUp -= value; } }
        event EventHandler LayerListerner.Click { add { Click += value; } remove { Click -= value; } }
        event EventHandler LayerListerner.Load { add { Load += value; } remove { Load -= value; } }
        event EventHandler LayerListerner.Resize { add { Resize += value; } remove { Resize -= value; } }
        void LayerListerner.Invalidate() { this.Invalidate(); }
        void LayerListerner.Invalidate(Rectangle b) { this.Invalidate(b); }

        int LayerListerner.Height { get { return this.Height; } set { this.Height=value; } }
        int LayerListerner.Width { get { return this.Width; } set { this.Width = value; } }

        object LayerListerner.Invoke(Delegate b) { return this.Invoke(b); }
        System.Drawing.Graphics LayerListerner.CreateGraphics() { return this.CreateGraphics(); }
        #endregion Implementation of LayerListerner

        public ThrottleExplorerMain()
        {
            InitializeComponent();

            // Registers the form with the controller before any layer is built.
            Controler.Instance.w = this;
            
            layers.Add(new Background());

            FilesLayer = new Scrollable();
            // Provisional margins until OnLoad knows the drawer heights.
            FilesLayer.FocusAreaMargins = new Rectangle(0, 30, 0, 30);
            layers.Add(FilesLayer);

            ToolsLayer = new Drawers();
            layers.Add(ToolsLayer);

            {
                Visual.Layers.Menu m = new Visual.Layers.Menu();
                m.FocusAreaMargins = new Rectangle(0, 0, 0, 0);
                layers.Add(m); 
            }

            // Parents are set only after every layer is in the list.
            foreach (Layer l in layers)
            {
                l.Parent = this;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ThrottleExplorerMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            // Full screen as on the device: no frame, at the top left corner.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "ThrottleExplorerMain";
            this.Text = "ThrottleExplorer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion

    }
}
