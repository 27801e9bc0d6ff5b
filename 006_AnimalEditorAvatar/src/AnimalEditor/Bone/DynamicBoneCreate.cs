/*
 * Builds DynamicBone components on a GameObject from a config, either parsed from XML or passed
 * in, and groups them per part index in a DynamicBoneChart, so rebuilding a part first destroys
 * that part's previous set. Root, collider, exclusion and reference names are matched exactly
 * against the object's own transform and all its children. Colliders are added onto the matched
 * bone objects and are destroyed along with the DynamicBone that lists them.
 */
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Bone
{
    public class DynamicBoneCreate
    {
        public static void Create(GameObject go, string xml, int partIndex = 0)
        {
            DynamicBoneConfig config = DynamicBoneConfig.LoadFromXml(xml);
            Create(go, config, partIndex);
        }

        public static void Create(GameObject go, DynamicBoneConfig config, int partIndex = 0)
        {
            // Must come before the chart lookup below, because it adds the DynamicBoneChart when
            // the object has none; without it GetComponent would return null here.
            ClearDynamicBone(go, partIndex);
            var recorded = go.GetComponent<DynamicBoneChart>()[partIndex];
            // Object.Destroy only takes effect at the end of the frame, so the old components may
            // briefly still exist, but the chart entry is emptied now so it lists only the
            // components created below.
            recorded.Clear();
            List<Transform> bones = new List<Transform>();
            // Includes the object's own transform; List.Find returns the first match in this
            // order, so with duplicate bone names the earliest one wins, and a name with no match
            // yields null.
            go.GetComponentsInChildren<Transform>(bones);
            foreach (DynamicBoneData data in config.DynamicBoneDatas)
            {
                DynamicBone dynamicBone = go.AddComponent<DynamicBone>();
                recorded.Add(dynamicBone);
                dynamicBone.m_Root = bones.Find(bone => bone.name == data.Root);
                dynamicBone.m_UpdateRate = data.UpdateRate;
                dynamicBone.m_Damping = data.Damping;
                dynamicBone.m_DampingDistrib = data.DampingDistrib;
                dynamicBone.m_Elasticity = data.Elasticity;
                dynamicBone.m_ElasticityDistrib = data.ElasticityDistrib;
                dynamicBone.m_Stiffness = data.Stiffness;
                dynamicBone.m_StiffnessDistrib = data.StiffnessDistrib;
                dynamicBone.m_Inert = data.Inert;
                dynamicBone.m_InertDistrib = data.InertDistrib;
                dynamicBone.m_Radius = data.Radius;
                dynamicBone.m_RadiusDistrib = data.RadiusDistrib;
                dynamicBone.m_EndLength = data.EndLength;
                dynamicBone.m_EndOffset = data.EndOffset;
                dynamicBone.m_Gravity = data.Gravity;
                dynamicBone.m_Force = data.Force;
                dynamicBone.m_Colliders = CreateBoneColliders(data.Colliders, bones);
                // Exclusion names with no matching bone become null entries rather than being
                // dropped, so this list always has as many entries as the config's exclusions.
                dynamicBone.m_Exclusions = data.Exclusions
                    .Select(exc => bones.Find(bone => bone.name == exc))
                    .ToList();
                dynamicBone.m_FreezeAxis = data.FreezeAxis;
                dynamicBone.m_DistantDisable = data.DistantDisable;
                dynamicBone.m_ReferenceObject = bones.Find(bone => bone.name == data.ReferenceObject);
                dynamicBone.m_DistanceToObject = data.DistanceToObject;
            }
        }

        public static void ClearDynamicBone(GameObject go, int partIndex)
        {
            var chart = go.GetComponent<DynamicBoneChart>();
            if (chart == null) chart = go.AddComponent<DynamicBoneChart>();
            foreach (DynamicBone dynamicBone in chart[partIndex])
            {
                foreach (DynamicBoneCollider dynamicBoneCollider in dynamicBone.m_Colliders)
                {
                    // Unity's overloaded bool check skips null entries and colliders already
                    // destroyed elsewhere.
                    if (dynamicBoneCollider)
                    {
                        Object.Destroy(dynamicBoneCollider);
                    }
                }
                Object.Destroy(dynamicBone);
            }
        }

        private static List<DynamicBoneCollider> CreateBoneColliders(IList<DynamicBoneColliderData> colliderDatas,
            List<Transform> bones)
        {
            List<DynamicBoneCollider> result = new List<DynamicBoneCollider>();
            foreach (DynamicBoneColliderData colliderData in colliderDatas)
            {
                // Collider entries whose name matches no bone are skipped, so the result can be
                // shorter than the data; for example, three entries with one unknown name give two
                // colliders.
                Transform bone = bones.Find(t => t.name == colliderData.Name);
                if (bone)
                {
                    DynamicBoneCollider dynamicBoneCollider = bone.gameObject.AddComponent<DynamicBoneCollider>();
                    dynamicBoneCollider.m_Center = colliderData.Center;
                    dynamicBoneCollider.m_Height = colliderData.Height;
                    dynamicBoneCollider.m_Radius = colliderData.Radius;
                    dynamicBoneCollider.m_Direction = colliderData.Direction;
                    dynamicBoneCollider.m_Bound = colliderData.Bound;
                    result.Add(dynamicBoneCollider);
                }
            }
            return result;
        }
    }
}
