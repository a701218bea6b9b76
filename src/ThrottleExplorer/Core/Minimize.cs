/*
 * Minimizes the main window held by the controller.
 */
using System;

namespace ThrottleExplorer.Core
{
    class Minimize: Action
    {
        public override void Execute()
        {
            Controler.Instance.w.Minimize();
        }
    }
}
