/*
 * Two exception types that only carry a message, one for a name clash and one for use before
 * initialization.
 */
using System;

namespace UIEditor.Exceptions
{
    public class SameNameException : Exception
    {
        public SameNameException(string message)
            : base(message)
        { }
    }

    public class NotInitializeException : Exception
    {
        public NotInitializeException(string message)
            : base(message)
        { }
    }
}
