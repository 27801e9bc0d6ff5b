/*
 * Abstract friction component exposing an enable flag and an int surface material.
 */
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    public abstract class FrictionComponent : BasePhysicsComponent
    {
        public abstract bool IsEnable { get; set; }

        public abstract int SurfaceMaterial { get; set; }//物体接触的表面材料
    }
}
