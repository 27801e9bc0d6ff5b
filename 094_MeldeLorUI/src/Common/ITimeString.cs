/*
 * Declares a formatter that turns a time and rate into text.
 */
namespace MeldeLor.UI.Common
{
    public interface ITimeString
    {
        string Format(float time, float rate);
    }
}
