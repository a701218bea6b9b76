namespace ThrottleExplorer.Visual
{
    /// <summary>
    /// A popup menu with a name.
    /// </summary>
    class DrawerMenu : DrawerGroup
    {
        public string Name;

        public DrawerMenu(Layer parent, string name) : base(parent)
        {
            Name = name;
        }
    }
}
