using System;
using System.Runtime.InteropServices;

namespace InTheHand.Net
{
    /// <summary>
    /// Static helper only; the private constructor blocks instances.
    /// </summary>
    sealed class GCHandleHelper
    {
        private GCHandleHelper() { }

        /// <summary>
        /// Implements GCHandle.AddrOfPinnedObject in a platform-independent way.
        /// </summary>
        /// <param name="handle">Pinned object handle.</param>
        /// <returns>Returns IntPtr representing managed memory address.</returns>
        public static IntPtr AddrOfPinnedObject(GCHandle handle)
        {
            return handle.AddrOfPinnedObject();
        }
    }
}
