// Part of the Unity engine stand-in: the UnityEngine.Assertions namespace that scripts import (no member is called).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
