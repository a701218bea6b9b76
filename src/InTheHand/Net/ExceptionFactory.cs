/*
 * Builds and returns, without throwing, an ArgumentOutOfRangeException from a parameter name and a
 * message, so the caller must throw it.
 */
using System;
using System.ComponentModel;

namespace InTheHand.Net
{
    static class ExceptionFactory
    {
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ArgumentOutOfRangeException ArgumentOutOfRangeException(string paramName, string message)
        {
            return new ArgumentOutOfRangeException(paramName, message);
        }
    }
}
