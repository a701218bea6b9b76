using System.Collections.Generic;

namespace ThrottleExplorer.Model
{
    /// <summary>
    /// Files that share one key of an ordering. The key is shown; the value sorts the groups.
    /// </summary>
    class Group : List<File>
    {
        public enum Kind { Alphabetical, Type, Temporal }

        public string name;
        private string value;

        public Group(string key, string value, Kind kind)
        {
            this.name = key;
            this.value = value;
        }

        internal class Comparer : Comparer<Group>
        {
            public override int Compare(Group x, Group y)
            {
                return x.value.CompareTo(y.value);
            }
        }
    }
}
