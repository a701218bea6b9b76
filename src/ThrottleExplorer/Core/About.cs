/*
 * Shows the executing assembly's name and version, joined by a space, in a message box titled
 * About.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ThrottleExplorer.Core
{
    class About : Action
    {
        public override void Execute()
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            MessageBox.Show(name.Name + " " + name.Version, "About");
        }
    }
}
