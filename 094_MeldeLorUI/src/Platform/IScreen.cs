/*
 * Declares a check of whether this screen applies to a device model.
 */
namespace MeldeLor.UI.Platform
{
    public interface IScreen
    {
        bool IsMatch(string deviceModel);
    }
}
