/*
 * Action that switches the file list to one ordering through Controler.Instance; CanBeRunned
 * reports false while that ordering is already the current one.
 */
using System;
using ThrottleExplorer.Model;
using ThrottleExplorer.Util.Images;

namespace ThrottleExplorer.Core
{
    /// <summary>
    /// Change Ordering Action
    /// </summary>
    class ChangeOrder : Action
    {
        Group.Kind Kind;
        public ChangeOrder(Group.Kind Kind)
        {
            this.Kind = Kind;
        }

        public override void Execute()
        {
            Controler.Instance.SetOrdering(Kind);
        }

        public override bool CanBeRunned()
        {
            return !(Controler.Instance.Ordering == Kind);
        }
    }
    
}
