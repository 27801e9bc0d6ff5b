/*
 * Event carrying a slot key and the sprite just assigned to it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MeldeLor.UI
{
    public class SpriteChanged : UnityEvent<string, Sprite>
    {
    }
}
