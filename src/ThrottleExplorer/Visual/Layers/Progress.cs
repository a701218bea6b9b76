/*
 * Implements a progress layer that starts hidden and records itself in the static `Instance` when
 * constructed. `Show` runs a one-second timer and `Hide` stops it. Assigning `Message` triggers
 * `Refresh`, which asks the parent to repaint the layer's area.
 */
using System;
using ThrottleExplorer.Visual;
using System.Windows.Forms;
using System.Drawing;
using ThrottleExplorer;
using ThrottleExplorer.Util;
using Microsoft.VisualBasic;

namespace ThrottleExplorer.Visual.Layers
{
    public class Progress : Layer
    {
        private Image background;

        private Timer timer = new Timer();

        /// <summary>
        /// Holds the most recently constructed instance, since each constructor overwrites it.
        /// </summary>
        public static Progress Instance = null;

        public Progress()
        {
            Visible = false;
            Progress.Instance = this;
            timer.Tick += new EventHandler(timer_Tick);
        }

        void timer_Tick(object sender, EventArgs e)
        {
        }
        public void Show()
        {
            timer.Interval = 1000;
            timer.Enabled = true;
        }
        public void Hide()
        {
            timer.Enabled = false;
        }

        
        private string message = "";

        public string Message
        {
            get { return message; }
            set { message = value; Refresh(); }
        }

        protected override void OnPaint(GraphicsWrapper gw)
        {
            lock (gw)
            {
            }
        }
    }
}
