using System;

namespace Tomato.Exceptions
{
    /// <summary>A component or service that the code needs was not found.</summary>
    public class NotFoundComponentException : Exception
    {
        public NotFoundComponentException(string message)
            : base(message)
        {
        }
    }
}
