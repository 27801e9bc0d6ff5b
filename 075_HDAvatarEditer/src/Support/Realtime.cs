/*
 * Live character edits that a manager runs one session at a time. A session calls Cache to record
 * the starting state and apply the first offsets. Each later edit is computed from that recorded
 * state, so repeated edits replace each other instead of piling up. The unified modifier drives a
 * bone modifier and a mesh-delta modifier together and forwards Apply and Clean to both.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HDAvatarEditer
{
    /// <summary>One live edit session of a character (RealtimeModifierManager runs one at a time).</summary>
    public interface IRealtimeModifier
    {
        /// <summary>Keeps the state the session starts from.</summary>
        void Cache();
        /// <summary>Makes the edits the role's own.</summary>
        void Apply();
        /// <summary>Drops what the session kept.</summary>
        void Clean();
    }

    /// <summary>Base of the live modifiers: TCached is what Cache keeps, TModified what an edit hands in.</summary>
    public abstract class RealtimeModifierBase<TCached, TModified> : IRealtimeModifier
    {
        public RealtimeModifierManager OwnerManager;
        /// <summary>What Cache kept.</summary>
        protected TCached CachedData;
        /// <summary>
        /// Null when no manager is set, so callers of Owner must handle that.
        /// </summary>
        public CharacterBase Owner { get { return OwnerManager == null ? null : OwnerManager.Owner; } }
        public abstract void Cache();
        public abstract void Apply();
        public abstract void Clean();
    }

    /// <summary>
    /// Moves, turns and scales named bones of the character from the pose cached at the start of the session.
    /// </summary>
    public class RealtimeModifierAdjustBone : IRealtimeModifier
    {
        public enum AdjustType
        {
            Position,
            Rotation,
            Scale,
        }

        public struct ModifiedBoneOffset
        {
            public string BoneName;
            public Vector3 LocalPositionOffset;
            public Quaternion LocalRotationOffset;
            public Vector3 LocalScaleOffset;
            /// <summary>
            /// A zero multiplier, the default, means LocalScaleOffset is used instead; see
            /// ModifyBone.
            /// </summary>
            public Vector3 LocalScaleMultiplier;
            public AdjustType type;
        }

        struct BonePose
        {
            public Transform Bone;
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;
        }

        readonly RealtimeModifierManager m_Manager;
        List<ModifiedBoneOffset> m_Offsets;
        /// <summary>
        /// Keyed by bone name; when names repeat in the hierarchy, only the first transform found
        /// is edited.
        /// </summary>
        readonly Dictionary<string, BonePose> m_Cached = new Dictionary<string, BonePose>();

        public RealtimeModifierAdjustBone(RealtimeModifierManager manager, List<ModifiedBoneOffset> offsets)
        {
            m_Manager = manager;
            m_Offsets = offsets ?? new List<ModifiedBoneOffset>();
        }

        public void Cache()
        {
            m_Cached.Clear();
            var root = m_Manager.Owner.transform;
            foreach (var offset in m_Offsets)
            {
                // A bone listed more than once is looked up and cached once, keeping the pose from
                // before any offset.
                if (m_Cached.ContainsKey(offset.BoneName))
                    continue;
                // Inactive children are searched too, so hidden bones can be edited.
                var bone = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == offset.BoneName);
                if (bone == null)
                    continue;
                m_Cached[offset.BoneName] = new BonePose { Bone = bone, Position = bone.localPosition, Rotation = bone.localRotation, Scale = bone.localScale };
            }
            // Applies the initial offsets right after caching, so Cache leaves the bones already
            // edited.
            ModifyBone(m_Offsets);
        }

        /// <summary>Sets each named bone to its cached pose plus the offset of its kind.</summary>
        public void ModifyBone(List<ModifiedBoneOffset> offsets)
        {
            if (offsets == null)
                return;
            foreach (var offset in offsets)
            {
                BonePose pose;
                // Offsets for bones not cached in Cache are skipped, so ModifyBone does nothing
                // before Cache or after Clean.
                if (!m_Cached.TryGetValue(offset.BoneName, out pose))
                    continue;
                switch (offset.type)
                {
                    case AdjustType.Position:
                        pose.Bone.localPosition = pose.Position + offset.LocalPositionOffset;
                        break;
                    case AdjustType.Rotation:
                        // The offset is multiplied on the right, so it turns the bone about its
                        // own cached axes.
                        pose.Bone.localRotation = pose.Rotation * offset.LocalRotationOffset;
                        break;
                    case AdjustType.Scale:
                        // A zero multiplier falls back to one plus the offset: cached scale (2, 2,
                        // 2) with offset (0.1, 0, 0) gives (2.2, 2, 2).
                        pose.Bone.localScale = Vector3.Scale(pose.Scale, offset.LocalScaleMultiplier == Vector3.zero ? Vector3.one + offset.LocalScaleOffset : offset.LocalScaleMultiplier);
                        break;
                }
            }
        }

        /// <summary>
        /// The bones already hold the edited pose, so nothing more is done here.
        /// </summary>
        public void Apply()
        {
        }

        public void Clean()
        {
            // Only forgets the cached poses; the bones keep whatever pose they were last set to.
            m_Cached.Clear();
        }
    }

    /// <summary>Bone offsets and mesh-delta weights edited together: the bones by a bone modifier, the deltas by a mesh-delta modifier.</summary>
    public class RealtimeModifyUnified : IRealtimeModifier
    {
        public enum AdjustType
        {
            Position,
            Rotation,
            Scale,
        }

        public struct ModifiedBoneOffset
        {
            public string BoneName;
            public Vector3 LocalPositionOffset;
            public Quaternion LocalRotationOffset;
            public Vector3 LocalScaleOffset;
            public AdjustType type;
        }

        public struct ModifiedMeshDeltaData
        {
            public string MeshDeltaID;
            public float Weight;
        }

        /// <summary>
        /// Read at Cache time; changing it later does not affect a running session.
        /// </summary>
        public string[] MeshDeltaIDs;
        public List<ModifiedBoneOffset> BoneOffsets;
        public RealtimeModifierManager OwnerManager;
        RealtimeModifierAdjustBone m_Bones;
        RealtimeModifierMeshDelta m_Deltas;
        /// <summary>
        /// Latest weight per mesh-delta id from UpdateWeight; ids never set fall back to their
        /// cached weight.
        /// </summary>
        public Dictionary<string, float> Weights = new Dictionary<string, float>();

        public void Cache()
        {
            // The enum cast relies on both AdjustType enums listing Position, Rotation and Scale
            // in the same order. LocalScaleMultiplier is left zero, so scale edits use one plus
            // the offset.
            var offsets = (BoneOffsets ?? new List<ModifiedBoneOffset>()).Select(o => new RealtimeModifierAdjustBone.ModifiedBoneOffset
            {
                BoneName = o.BoneName,
                LocalPositionOffset = o.LocalPositionOffset,
                LocalRotationOffset = o.LocalRotationOffset,
                LocalScaleOffset = o.LocalScaleOffset,
                type = (RealtimeModifierAdjustBone.AdjustType)o.type
            }).ToList();
            // New bone and mesh-delta modifiers are made on each Cache, and both share this
            // object's manager.
            m_Bones = new RealtimeModifierAdjustBone(OwnerManager, offsets);
            m_Bones.Cache();
            m_Deltas = new RealtimeModifierMeshDelta { OwnerManager = OwnerManager, MeshDeltaIDs = MeshDeltaIDs ?? new string[0] };
            m_Deltas.Cache();
        }

        /// <summary>Takes the new bone offsets and mesh-delta weights of an edit.</summary>
        public void UpdateWeight(RealtimeModifierManager.ModifyUnifiedData data)
        {
            if (m_Bones != null)
                m_Bones.ModifyBone(data.BoneOffset);
            // Weights persist across edits: an edit naming only one id leaves the others at their
            // last value.
            if (data.MeshDelta != null)
                foreach (var d in data.MeshDelta)
                    Weights[d.MeshDeltaID] = d.Weight;
            if (m_Deltas != null)
                m_Deltas.ModifyDeltaWeight(m_Deltas.MeshDeltaIDs.Select((id, i) => Weights.ContainsKey(id) ? Weights[id] : m_Deltas.CacheDeltaWeights[i]).ToArray());
        }

        public void Apply()
        {
            if (m_Bones != null)
                m_Bones.Apply();
            if (m_Deltas != null)
                m_Deltas.Apply();
        }

        public void Clean()
        {
            if (m_Bones != null)
                m_Bones.Clean();
            if (m_Deltas != null)
                m_Deltas.Clean();
            // Clears the stored weights, so the next session starts from the cached values.
            Weights.Clear();
        }
    }
}
