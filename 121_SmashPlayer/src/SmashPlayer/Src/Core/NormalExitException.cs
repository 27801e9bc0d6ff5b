/*
 * Exception type derived from ApplicationException with the three usual constructors; nothing here
 * throws or catches it.
 */
using System;

namespace SmashPlayer.Src.Core
{
    public class NormalExitException : ApplicationException
    {
        public NormalExitException() { }
        public NormalExitException(string message) : base(message) { }
        public NormalExitException(string message, Exception inner) : base(message, inner) { }
    }

}
