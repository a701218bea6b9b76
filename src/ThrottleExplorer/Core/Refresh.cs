/*
 * Reloads the current folder from its full path through the controller.
 */
using System;

namespace ThrottleExplorer.Core
{
    class Refresh: Action
    {
        public override void Execute()
        {
            Controler.Instance.LoadFolder(Controler.Instance.CurrentFolder.fileInfo.FullName);
        }
    }
}
