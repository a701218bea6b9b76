using System;


namespace InTheHand.Net
{
    /// <summary>
    /// This class will throw an exception if this library version does
    /// not match the environment this library is used in.
    /// </summary>
    /// <remarks>
    /// Raises an exception if this is the PocketPC .NET CF
    /// library being used in a desktop .NET environment.
    /// </remarks>
    sealed class PlatformVerification
    {
        private PlatformVerification()
        {
        }

        /// <summary>
        /// Throw an exception if the library doesn't match the environment
        /// </summary>
        public static void ThrowException()
        {
            // Any platform other than Windows CE throws.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                string msg = "This .NET Compact Framework version of the 32feet.NET assembly can not be run on the desktop .NET framework";
                // PlatformNotSupportedException tells callers the platform, not an argument, is
                // the problem.
                throw new PlatformNotSupportedException(msg);
            }
        }
    }
}
