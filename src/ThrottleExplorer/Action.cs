/*
 * Base for user commands: Execute performs one, and CanBeRunned reports whether it is available,
 * which defaults to true.
 */
using System;

namespace ThrottleExplorer
{
    public abstract class Action
    {
        public abstract void Execute();

        public virtual bool CanBeRunned()
        {
            return true;
        }
    }
}
