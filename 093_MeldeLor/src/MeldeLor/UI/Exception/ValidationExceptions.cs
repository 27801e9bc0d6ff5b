/*
 * Exception types for the GUI module; GuiException can tag its message with a type, and
 * InvalidSettingsException passes all three constructor forms straight through to it.
 */
using System;

namespace MeldeLor.UI.Exception
{
    public class GuiException : System.Exception
    {
        public GuiException(string message) : base(message)
        {
        }

        /// <summary>
        /// The message is prefixed with the type's full name, so "bad value" with type
        /// MeldeLor.UI.Spin.Spin becomes "GUIModule[MeldeLor.UI.Spin.Spin]:bad value".
        /// </summary>
        public GuiException(string message, Type type) : base("GUIModule[" + type + "]:" + message)
        {
        }

        public GuiException()
        {
        }
    }

    public class InvalidSettingsException : GuiException
    {
        public InvalidSettingsException(string message, Type t) : base(message, t)
        {
        }

        public InvalidSettingsException()
        {
        }

        public InvalidSettingsException(string message) : base(message)
        {
        }
    }
}
