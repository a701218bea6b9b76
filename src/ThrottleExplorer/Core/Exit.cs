/*
 * Closes the main window held by the controller.
 */
using System;
using ThrottleExplorer.Util;

namespace ThrottleExplorer.Core
{
    class Exit: Action
    {
        public override void Execute()
        {
            Controler.Instance.w.Close();
        }
    }
}
