using System.Collections.Generic;

namespace ThrottleExplorer.Visual.Layers.Scrollable
{
    /// <summary>
    /// A titled group of rows. Visible means expanded: a collapsed group shows its title only.
    /// </summary>
    public class Group
    {
        public string Name;
        public List<Item> Items = new List<Item>();
        public bool Visible = true;
        /// <summary>
        /// Position and height of the title, counted from the list's first row.
        /// </summary>
        internal int Top, Height;

        public Group(string name)
        {
            Name = name;
        }
    }
}
