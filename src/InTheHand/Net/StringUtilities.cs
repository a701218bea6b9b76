/*
 * Tells whether a string is null or has zero length, testing null first.
 */
using System.ComponentModel;

namespace InTheHand.Net
{
    static class StringUtilities
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static bool IsNullOrEmpty(string value)
        {
            return (value == null) || (value.Length == 0);
        }
    }
}
