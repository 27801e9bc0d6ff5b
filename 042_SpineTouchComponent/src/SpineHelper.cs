/*
 * Builds the built-in table of touch areas for a biped rig. It has sixteen entries covering chest,
 * head, arms, hands, pelvis, legs and feet. Each entry names the bone it attaches to and the
 * capsule it gets. A new list is made on every call, so callers may change it freely.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SpineTouchComponent
{
    public static class SpineHelper
    {
        public static List<SpineColliderData> GetDefaultSpineDataSet()
        {
            // Entry order matters: CharacterCollider reports only the first collider a ray hits in
            // this order. So the chest entries win over any overlapping area listed later.
            List<SpineColliderData> setList = new List<SpineColliderData>();
            // A height of 0 with radius 0.07 gives a capsule no taller than its two caps. Unity
            // treats such a capsule as a sphere of that radius at the bone origin.
            setList.Add(new SpineColliderData("胸部", "LeftOuterBreastAdjust", SpineType.Breast_Left,
                new Vector3(), 0f, 0.07f, 0));

            setList.Add(new SpineColliderData("胸部", "RightOuterBreastAdjust", SpineType.Breast_Right,
                new Vector3(), 0f, 0.07f, 0));
            setList.Add(new SpineColliderData("头部", "Head", SpineType.Head,
                new Vector3(-0.12f, 0f, 0f), 0.25f, 0.11f, 0));

            setList.Add(new SpineColliderData("手臂", "L UpperArm", SpineType.UpperArm_Left,
                new Vector3(-0.12f, 0f, 0f), 0.26f, 0.04f, 0));
            setList.Add(new SpineColliderData("手臂", "L Forearm", SpineType.LowerArm_Left,
                new Vector3(-0.09f, 0f, 0f), 0.21f, 0.03f, 0));
            setList.Add(new SpineColliderData("手掌", "L Hand", SpineType.Hand_Left,
                new Vector3(-0.02f, 0f, 0f), 0.1f, 0.03f, 0));

            setList.Add(new SpineColliderData("手臂", "R UpperArm", SpineType.UpperArm_Right,
                new Vector3(-0.12f, 0f, 0f), 0.26f, 0.04f, 0));
            setList.Add(new SpineColliderData("手臂", "R Forearm", SpineType.LowerArm_Right,
                new Vector3(-0.09f, 0f, 0f), 0.21f, 0.03f, 0));
            setList.Add(new SpineColliderData("手掌", "R Hand", SpineType.Hand_Right,
                new Vector3(-0.02f, 0f, 0f), 0.1f, 0.03f, 0));

            setList.Add(new SpineColliderData("胯部", "Pelvis", SpineType.Crotch,
                new Vector3(), 0.15f, 0.13f, 0));
            setList.Add(new SpineColliderData("腿部", "L Thigh", SpineType.UpperLeg_Left,
                new Vector3(-0.2f, 0f, 0f), 0.38f, 0.06f, 0));
            setList.Add(new SpineColliderData("腿部", "L Calf", SpineType.LowerLeg_Left,
                new Vector3(-0.2f, 0f, 0f), 0.40f, 0.04f, 0));
            // The feet use direction 1, the y axis, while every other entry lies along x. Their
            // center is offset on y as well as x.
            setList.Add(new SpineColliderData("脚", "L Foot", SpineType.Foot_Left,
                new Vector3(-0.09f, 0.07f, 0f), 0.31f, 0.05f, 1));

            setList.Add(new SpineColliderData("腿部", "R Thigh", SpineType.UpperLeg_Right,
                new Vector3(-0.2f, 0f, 0f), 0.38f, 0.06f, 0));
            setList.Add(new SpineColliderData("腿部", "R Calf", SpineType.LowerLeg_Right,
                new Vector3(-0.2f, 0f, 0f), 0.40f, 0.04f, 0));
            setList.Add(new SpineColliderData("脚", "R Foot", SpineType.Foot_Right,
                new Vector3(-0.09f, 0.07f, 0f), 0.31f, 0.05f, 1));
            return setList;
        }
    }
}
