/*
 * Declares the platform's own serializable exception type; its three constructors hand an optional
 * message and inner exception straight to Exception.
 */
using System;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// VerticalPlatformException
    /// </summary>
    [Serializable]
    public class VerticalPlatformException : Exception
    {
        public VerticalPlatformException()
        {
        }

        public VerticalPlatformException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The inner exception becomes InnerException, so a lower-level failure can be wrapped
        /// without losing it.
        /// </summary>
        public VerticalPlatformException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
