using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Opens a file with the program the system gives its type.
    /// </summary>
    class ActionExecuteFile : Action
    {
        private string path;

        public ActionExecuteFile(string path)
        {
            this.path = path;
        }

        public override void Execute()
        {
            try
            {
                // Mono hands no document to a handler by itself: on Linux the system's handler is
                // xdg-open.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + path + "\"");
                else
                    Process.Start(path);
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open " + path, "Error!");
            }
        }
    }
}
