/*
 * Lists the two JSON text modes, Compact and Indent.
 */
namespace SimpleJSON
{
    public enum JSONTextMode { Compact, Indent }
}
