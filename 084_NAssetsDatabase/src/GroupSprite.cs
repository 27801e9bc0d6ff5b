using System.Collections.Generic;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// Every sprite of one asset bundle, as GroupSpriteLoader reports them.
    /// </summary>
    public class GroupSprite
    {
        public List<Sprite> Sprites { get; private set; }

        public GroupSprite(List<Sprite> sprites)
        {
            Sprites = sprites;
        }
    }
}
