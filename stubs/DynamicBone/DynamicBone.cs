// Stand-in for the Dynamic Bone asset (spring bones on a character), as 006's DynamicBoneCreate sets it
// up: the components keep their settings (root, spring curves, colliders, exclusions, freeze axis,
// distance culling) as data; no bone is moved. The freeze axis, collider direction and bound are
// the enums of 007's DynamicBoneConfig, which the settings are copied from.
using System.Collections.Generic;
using AnimalEditor.Common.DynamicBoneEnums;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public Transform m_Root;
    public float m_UpdateRate = 60f;
    public float m_Damping = 0.1f;
    public AnimationCurve m_DampingDistrib;
    public float m_Elasticity = 0.1f;
    public AnimationCurve m_ElasticityDistrib;
    public float m_Stiffness = 0.1f;
    public AnimationCurve m_StiffnessDistrib;
    public float m_Inert;
    public AnimationCurve m_InertDistrib;
    public float m_Radius;
    public AnimationCurve m_RadiusDistrib;
    public float m_EndLength;
    public Vector3 m_EndOffset;
    public Vector3 m_Gravity;
    public Vector3 m_Force;
    public List<DynamicBoneCollider> m_Colliders = new List<DynamicBoneCollider>();
    public List<Transform> m_Exclusions = new List<Transform>();
    public FreezeAxis m_FreezeAxis;
    public bool m_DistantDisable;
    public Transform m_ReferenceObject;
    public float m_DistanceToObject = 20f;
}

public class DynamicBoneCollider : MonoBehaviour
{
    public Vector3 m_Center = Vector3.zero;
    public float m_Radius = 0.5f;
    public float m_Height;
    public Direction m_Direction;
    public Bound m_Bound;
}
