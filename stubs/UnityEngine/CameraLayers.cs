// Part of the Unity engine stand-in (stubs/UnityEngine): the GUI and flare layers a camera carries, as 057's desktop
// camera adds them. Nothing is drawn; they are plain components.
namespace UnityEngine
{
    public partial class GUILayer : Behaviour
    {
    }

    public partial class FlareLayer : Behaviour
    {
    }
}
