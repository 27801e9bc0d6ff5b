/*
 * Exposes the current scene's resource data as a property that can be read and replaced.
 */
using ResTransfer;

namespace GUISceneManager
{
    public interface IProjectManager
    {
        ResourceInfoData CurrentSceneResourceData { get; set; }
    }
}
