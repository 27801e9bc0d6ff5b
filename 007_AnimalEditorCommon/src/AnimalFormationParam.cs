/*
 * Declares serializable enums for bend modifiers, numbered zero to four, and for D-map types, with
 * None first at zero.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace AnimalEditor.Common
{
    [Serializable]
    public enum BendModifier
    {
        /// <summary>
        /// Explicit numbers keep stored values stable even if members are reordered.
        /// </summary>
        Animation = 0,
        Target = 1,
        Parent = 2,
        Arm = 3,
        Goal = 4
    }

    [Serializable]
    public enum DmapType
    {
        None,
        Assetbundle,
        Dmap,
        // The kinds the avatar (006) loads D-maps by: the body's, the head's and an expression's.
        BodyType,
        HeadType,
        ExpressionType
    }
}
