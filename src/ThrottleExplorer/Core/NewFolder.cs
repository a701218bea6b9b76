/*
 * Asks for a name, creates that subfolder inside the current folder and reloads the listing; an
 * empty answer does nothing.
 */
using System;
using System.IO;

namespace ThrottleExplorer.Core
{
    class NewFolder: Action
    {
        public override void Execute()
        {
            string s = Microsoft.VisualBasic.Interaction.InputBox("Insert the folder name", "New folder", "New Folder", 0, 0);
            if (s != null && s.Length > 0)
            {
                ((DirectoryInfo)Controler.Instance.CurrentFolder.fileInfo).CreateSubdirectory(s);
                new Refresh().Execute();
            }
        }
    }
}
