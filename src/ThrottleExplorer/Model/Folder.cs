/*
 * Loads one directory: its subfolders and files are read once in the constructor and sorted by
 * name. Each file is also filed into groups by first letter, extension and last write day.
 * GetGroups returns the groups of one kind sorted by Group.Comparer; subfolders are never grouped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ThrottleExplorer.Model
{
    class Folder : File
    {
        public List<File> Files = new List<File>();
        public List<File> Folders = new List<File>();

        public Dictionary<Group.Kind, Dictionary<string, Group>> Groupings = new Dictionary<Group.Kind, Dictionary<string, Group>>();


        public Folder(string path) : base(path)
        {
            // Replaces the FileInfo the base constructor made from the path with the DirectoryInfo
            // that the listing below needs.
            fileInfo = new DirectoryInfo(path);
            foreach (DirectoryInfo di in (fileInfo as DirectoryInfo).GetDirectories())
            {
                Folders.Add(new File(di));
            }
            foreach (FileInfo fi in (fileInfo as DirectoryInfo).GetFiles())
            {
                File f = new File(fi);
                Files.Add(f);
                AddToGroupings(f);
            }
            Folders.Sort(new File.Comparer());
            Files.Sort(new File.Comparer());
            foreach (Group.Kind gk in Groupings.Keys)
            {
                foreach (string key in Groupings[gk].Keys)
                {
                    Groupings[gk][key].Sort(new File.Comparer());
                }
            }
        }


        /// <summary>
        /// Creates the inner dictionary and the group on first use, so each key maps to one Group
        /// holding every file with that key; value reaches only the Group constructor.
        /// </summary>
        private void AddToGroupings(Group.Kind gk, string key, File fi, string value)
        {
            if (!Groupings.ContainsKey(gk))
                Groupings[gk] = new Dictionary<string, Group>();
            if (!Groupings[gk].ContainsKey(key))
                Groupings[gk][key] = new Group(key, value, gk);
            Groupings[gk][key].Add(fi);
        }

        private void AddToGroupings(File fi)
        {
            // Keys are the uppercased first character of the name, the extension (empty for a file
            // without one) and the write day as day-month-year text, with a year-month-day form
            // passed as the value.
            AddToGroupings(Group.Kind.Alphabetical, fi.fileInfo.Name.ToUpper()[0] + "", fi, fi.fileInfo.Name.ToUpper()[0] + "");
            AddToGroupings(Group.Kind.Type, fi.fileInfo.Extension, fi, fi.fileInfo.Extension);
            AddToGroupings(Group.Kind.Temporal, fi.fileInfo.LastWriteTime.ToString("dd MMM yyyy"), fi, fi.fileInfo.LastWriteTime.ToString("yyyy-MM-dd"));
        }

        public List<Group> GetGroups(Group.Kind gk)
        {
            List<Group> retvalue = new List<Group>();
            // A kind with no files yields an empty list rather than null.
            if (Groupings.ContainsKey(gk))
            {
                retvalue.AddRange(Groupings[gk].Values);
                retvalue.Sort(new Group.Comparer());
            }
            return retvalue;
        }

        public override void Execute()
        {
            base.Execute();
        }

    }
}
