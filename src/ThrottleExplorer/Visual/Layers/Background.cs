using System.Drawing;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Visual.Layers
{
    /// <summary>
    /// Paints the whole form in the skin's background colour.
    /// </summary>
    public class Background : Layer
    {
        protected override void OnPaint(GraphicsWrapper gw)
        {
            using (SolidBrush b = new SolidBrush(Controler.Instance.Skin.SeparatorColor)) gw.FillRectangle(b, new Rectangle(0, 0, Width, Height));
        }
    }
}
