using System;
using System.Drawing;
using System.Windows.Forms;

namespace ThrottleExplorer.Visual
{
    /// <summary>
    /// The surface that layers draw on and take their input from: the main form.
    /// </summary>
    public interface LayerListerner
    {
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseMove;
        event KeyPressEventHandler KeyPress;
        event KeyEventHandler KeyUp;
        event EventHandler Click;
        event EventHandler Load;
        event EventHandler Resize;
        void Invalidate();
        void Invalidate(Rectangle b);
        int Height { get; set; }
        int Width { get; set; }
        object Invoke(Delegate b);
        System.Drawing.Graphics CreateGraphics();
    }
}
