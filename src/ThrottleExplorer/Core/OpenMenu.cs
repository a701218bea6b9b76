using System;
using ThrottleExplorer.Visual;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Opens a menu, centred, in the Menu layer.
    /// </summary>
    class OpenMenu : Action
    {
        public DrawerMenu dg;

        public OpenMenu(DrawerMenu dg)
        {
            this.dg = dg;
        }

        public override void Execute()
        {
            dg.Parent = Visual.Layers.Menu.Instance;
            dg.Show(-1, -1);
            dg.Parent.Refresh();
        }
    }
}
