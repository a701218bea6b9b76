/*
 * Declares a delegate type for methods that take no arguments and return nothing.
 */
namespace ThrottleExplorer.Util
{
    public delegate void VoidDelegate();
}
