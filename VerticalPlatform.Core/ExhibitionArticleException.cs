/*
 * A serializable exception whose three constructors hand the optional message and inner exception
 * straight to the base Exception.
 */
using System;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// ExhibitionArticleException
    /// </summary>
    [Serializable]
    public class ExhibitionArticleException : Exception
    {
        public ExhibitionArticleException()
        {
        }

        public ExhibitionArticleException(string message)
            : base(message)
        {
        }

        public ExhibitionArticleException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
