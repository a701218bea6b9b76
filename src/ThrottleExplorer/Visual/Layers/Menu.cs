using ThrottleExplorer.Util;

namespace ThrottleExplorer.Visual.Layers
{
    /// <summary>
    /// Top layer that shows the open menu, held in SelectedItem.
    /// </summary>
    public class Menu : Layer
    {
        public static Menu Instance = null;

        public Menu()
        {
            Instance = this;
        }

        protected override void OnPaint(GraphicsWrapper gw)
        {
            if (SelectedItem != null) SelectedItem.Paint(gw);
        }
    }
}
