using System;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Opens a folder in the file list.
    /// </summary>
    class ActionOpenFolder : Action
    {
        private string path;

        public ActionOpenFolder(string path)
        {
            this.path = path;
        }

        public override void Execute()
        {
            Controler.Instance.LoadFolder(path);
        }
    }
}
