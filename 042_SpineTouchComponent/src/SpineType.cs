/*
 * Body regions that tag each touch area. The sixteen values follow the order of the default data
 * set, with left and right kept apart.
 */
using UnityEngine;

namespace SpineTouchComponent
{
    public enum SpineType
    {
        Breast_Left,
        Breast_Right,

        Head,

        UpperArm_Left,
        LowerArm_Left,
        Hand_Left,

        UpperArm_Right,
        LowerArm_Right,
        Hand_Right,

        Crotch,

        UpperLeg_Left,
        LowerLeg_Left,
        Foot_Left,

        UpperLeg_Right,
        LowerLeg_Right,
        Foot_Right
    }
}
