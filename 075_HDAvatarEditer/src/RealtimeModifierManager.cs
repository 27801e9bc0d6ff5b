/*
 * Keeps one real-time modifier at a time for a character and switches it between a bone-adjust
 * modifier, a mesh-delta modifier and a unified modifier that handles both. Each Begin call first
 * runs Apply and Clean on whatever modifier is active, then builds a new one, calls Cache on it
 * and stores it. ModifyUnified sends weight or offset updates to the active modifier by its exact
 * runtime type, and each End call runs Apply and Clean and clears it. A Begin must come before
 * ModifyUnified, or that call only logs a warning.
 */
using CommonUtility;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace HDAvatarEditer
{
    public class RealtimeModifierManager
    {
        /// <summary>
        /// The one active modifier, shared by every method below; null means no edit session is
        /// open.
        /// </summary>
        private IRealtimeModifier Modifier = null;

        public RealtimeModifierManager(CharacterBase InOwner)
        {
            Owner = InOwner;
        }

        public CharacterBase Owner { get; private set; }

        /// <summary>
        /// Each view is an `as` cast of the shared field, so it returns null when the active
        /// modifier is of another type.
        /// </summary>
        public RealtimeModifierAdjustBone AdjustBoneModifier { get { return Modifier as RealtimeModifierAdjustBone; } }
        public RealtimeModifierMeshDelta MeshDeltaModifier { get { return Modifier as RealtimeModifierMeshDelta; } }

        public RealtimeModifyUnified UnifiedModifier { get { return Modifier as RealtimeModifyUnified; } }

        /// <summary>
        /// Any previous modifier gets Apply and Clean before the field is overwritten, so switching
        /// sessions does not just drop it.
        /// </summary>
        public void BeginAdjustBone(List<RealtimeModifierAdjustBone.ModifiedBoneOffset> offsets)
        {
            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
            }
            RealtimeModifierAdjustBone modifier = new RealtimeModifierAdjustBone(this, offsets);
            // Cache runs before the modifier is stored, so it is never exposed uncached.
            modifier.Cache();
            Modifier = modifier;
        }

        /// <summary>
        /// Either list may be null or empty; BeginUnified uses that to choose which kind of
        /// modifier to build.
        /// </summary>
        public struct ModifyUnifiedData
        {
            public List<RealtimeModifierAdjustBone.ModifiedBoneOffset> BoneOffset;
            public List<RealtimeModifyUnified.ModifiedMeshDeltaData> MeshDelta;
        }
        public void ModifyUnified(ModifyUnifiedData Indata)
        {
            if (Modifier == null)
            {
                Debug.LogWarningFormat(CommonUtility.CommonUtility.ToRed(" ModifyUnified modifier 为空"));
                return;
            }
            // The comparison is on the exact runtime type, so a modifier whose type matches none
            // of the three branches is silently ignored.
            Type type = Modifier.GetType();
            if (type == typeof(RealtimeModifierAdjustBone))
            {
                AdjustBoneModifier.ModifyBone(Indata.BoneOffset);
                List<string> names = Indata.BoneOffset.Select(x => x.BoneName).ToList();
                // The `?.` skips the notification when no callback is registered.
                Owner.m_DelRoleModify?.Invoke(Owner, CharacterBase.ROLEMODTYPE.ADJUST_BONE_MODIFY, names);
            }
            else if (type == typeof(RealtimeModifierMeshDelta))
            {
                List<float> weights = new List<float>();
                foreach (RealtimeModifyUnified.ModifiedMeshDeltaData x in Indata.MeshDelta)
                {
                    // Weights are clamped to the range -1 to 1, so 1.5 becomes 1 and -2 becomes
                    // -1; they are then passed by position, and each entry's MeshDeltaID is not
                    // read here.
                    weights.Add(Mathf.Clamp(x.Weight, -1, 1));
                }
                List<string> resname = MeshDeltaModifier.ModifyDeltaWeight(weights.ToArray());
                Owner.m_DelRoleModify?.Invoke(Owner, CharacterBase.ROLEMODTYPE.MESH_DELTA, Owner.GetModifyResName(resname));

            }
            else if (type == typeof(RealtimeModifyUnified))
            {
                // The unified modifier receives the whole data, unclamped.
                UnifiedModifier.UpdateWeight(Indata);
            }
        }
        public void BeginUnified(ModifyUnifiedData InModifiedMeshDeltaDatas)
        {

            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
            }
            // Equals against the default struct is true only when both lists are null; that case
            // only logs a warning.
            if (!InModifiedMeshDeltaDatas.Equals(default(ModifyUnifiedData)))
            {
                // With no mesh deltas a bone-only modifier is built; when both lists are empty but
                // non-null, this branch runs with an empty offset list.
                if (InModifiedMeshDeltaDatas.MeshDelta == null || InModifiedMeshDeltaDatas.MeshDelta.Count == 0)
                {
                    RealtimeModifierAdjustBone modifier = new RealtimeModifierAdjustBone(this, InModifiedMeshDeltaDatas.BoneOffset);
                    modifier.Cache();
                    Modifier = modifier;
                }
                else if (InModifiedMeshDeltaDatas.BoneOffset == null || InModifiedMeshDeltaDatas.BoneOffset.Count == 0)
                {
                    List<string> MeshDeltaIDs = new List<string>();
                    List<float> DeltaWeights = new List<float>();
                    foreach (RealtimeModifyUnified.ModifiedMeshDeltaData data in InModifiedMeshDeltaDatas.MeshDelta)
                    {
                        MeshDeltaIDs.Add(data.MeshDeltaID);
                        DeltaWeights.Add(data.Weight);
                    }
                    RealtimeModifierMeshDelta modifier = new RealtimeModifierMeshDelta()
                    {
                        MeshDeltaIDs = MeshDeltaIDs.ToArray(),
                        OwnerManager = this,
                        CacheDeltaWeights = DeltaWeights.ToArray()
                    };
                    modifier.Cache();
                    Modifier = modifier;
                }
                else
                {
                    // Both kinds present: each bone offset is copied field by field into the
                    // unified modifier's own offset type, and its adjust type is cast across enums
                    // by numeric value.
                    List<RealtimeModifyUnified.ModifiedBoneOffset> modifiedBoneOffsets = new List<RealtimeModifyUnified.ModifiedBoneOffset>();
                    foreach (RealtimeModifierAdjustBone.ModifiedBoneOffset boneOffset in InModifiedMeshDeltaDatas.BoneOffset)
                    {
                        RealtimeModifyUnified.ModifiedBoneOffset newData = new RealtimeModifyUnified.ModifiedBoneOffset()
                        {
                            BoneName = boneOffset.BoneName,
                            LocalPositionOffset = boneOffset.LocalPositionOffset,
                            LocalRotationOffset = boneOffset.LocalRotationOffset,
                            LocalScaleOffset = boneOffset.LocalScaleOffset,
                            type = (RealtimeModifyUnified.AdjustType)boneOffset.type
                        };
                        modifiedBoneOffsets.Add(newData);
                    }
                    // Only the IDs are copied; this path sets no weights at construction, and
                    // weights reach it only through ModifyUnified.
                    List<string> deltaMeshids = new List<string>();
                    foreach (RealtimeModifyUnified.ModifiedMeshDeltaData data in InModifiedMeshDeltaDatas.MeshDelta)
                    {
                        deltaMeshids.Add(data.MeshDeltaID);
                    }
                    RealtimeModifyUnified unifiedModifier = new RealtimeModifyUnified()
                    {
                        MeshDeltaIDs = deltaMeshids.ToArray(),
                        BoneOffsets = modifiedBoneOffsets,
                        OwnerManager = this
                    };
                    unifiedModifier.Cache();
                    Modifier = unifiedModifier;
                }
            }
            else
            {
                Debug.LogWarning("the data is null!");
            }
        }
        public void EndUnified()
        {
            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
                // Only EndUnified recombines the owner's data with its current style after
                // applying.
                Owner.Data.CombineDatas(Owner.CharacterStyle);
                Modifier = null;
            }
        }

        /// <summary>
        /// This ends whichever modifier is active, whatever its kind, but does not recombine data.
        /// </summary>
        public void EndAdjustBone()
        {
            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
                Modifier = null;
            }
        }

        public void BeginMeshDelta(string[] InMeshDeltaIDs)
        {
            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
            }
            // No starting weights are set here, unlike the mesh-only path of BeginUnified.
            RealtimeModifierMeshDelta modifier = new RealtimeModifierMeshDelta()
            {
                OwnerManager = this,
                MeshDeltaIDs = InMeshDeltaIDs
            };
            modifier.Cache();
            Modifier = modifier;
        }

        /// <summary>
        /// Same steps as EndAdjustBone; neither one recombines the owner's data.
        /// </summary>
        public void EndMeshDelta()
        {
            if (Modifier != null)
            {
                Modifier.Apply();
                Modifier.Clean();
                Modifier = null;
            }
        }
    }
}
