using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// The body-shape parts of an avatar by name and group (the part each belongs to): the bone parts
    /// of its skeleton config, and parts added later (the D-map part). A bone part's value (0..1,
    /// 0.5 the modelled shape) moves, turns or scales its bones between their min and max offsets;
    /// Tick applies the values to the bones each frame, from the pose they had at SetRoot.
    /// </summary>
    class Skeleton
    {
        readonly List<IPartAdjust> _parts = new List<IPartAdjust>();
        readonly List<BonePart> _boneParts = new List<BonePart>();

        public Transform Root { get; private set; }

        /// <summary>The root bone of the skeleton's hierarchy ("Bip_root" under the root), else the root.</summary>
        public Transform RootBone
        {
            get
            {
                if (!Root) return null;
                return FindDeep(Root, "Bip_root") ?? Root;
            }
        }

        public Skeleton(AnimalPartConfig partConfig)
        {
            if (partConfig == null || partConfig.BoneParts == null) return;
            foreach (var info in partConfig.BoneParts)
            {
                var part = new BonePart(info);
                _boneParts.Add(part);
                _parts.Add(part);
            }
        }

        /// <summary>Finds each bone part's bones under root and keeps their pose.</summary>
        public void SetRoot(Transform root)
        {
            Root = root;
            foreach (var part in _boneParts) part.Bind(root);
        }

        public void AddPart(IPartAdjust part)
        {
            _parts.RemoveAll(p => p.Name == part.Name);
            _parts.Add(part);
        }

        public string[] Parts { get { return _parts.Select(p => p.Name).ToArray(); } }

        public string[] Groups { get { return _parts.Select(p => p.BelongPart).Distinct().ToArray(); } }

        public IPartAdjust GetPart(string name)
        {
            return _parts.FirstOrDefault(p => p.Name == name);
        }

        public IEnumerable<IPartAdjust> GetParts(string group)
        {
            return _parts.Where(p => p.BelongPart == group);
        }

        public void Tick()
        {
            // All bones go back to their kept pose first, so parts sharing a bone add up.
            foreach (var part in _boneParts) part.ResetPose();
            foreach (var part in _boneParts) part.Apply();
        }

        static Transform FindDeep(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = FindDeep(t.GetChild(i), name);
                if (found) return found;
            }
            return null;
        }

        class BonePart : IPartAdjust
        {
            readonly BonePartInfo _info;
            readonly List<KeyValuePair<BoneInfo, Transform>> _bones = new List<KeyValuePair<BoneInfo, Transform>>();
            readonly Dictionary<Transform, Vector3[]> _pose = new Dictionary<Transform, Vector3[]>();

            public BonePart(BonePartInfo info) { _info = info; }

            public string Name { get { return _info.PartName; } }
            public string BelongPart { get { return _info.BelongPart; } }
            public float Value { get; set; } = AnimalPartConfig.DefaultRate;

            public void Bind(Transform root)
            {
                _bones.Clear();
                _pose.Clear();
                foreach (var bone in _info.BoneInfos ?? new BoneInfo[0])
                {
                    var t = FindDeep(root, bone.BoneName);
                    if (!t)
                    {
                        Debug.LogWarning(string.Format("Bone {0} of part {1} cannot be found.", bone.BoneName, Name));
                        continue;
                    }
                    _bones.Add(new KeyValuePair<BoneInfo, Transform>(bone, t));
                    if (!_pose.ContainsKey(t)) _pose.Add(t, new[] { t.localPosition, t.localEulerAngles, t.localScale });
                }
            }

            public void ResetPose()
            {
                foreach (var pose in _pose)
                {
                    pose.Key.localPosition = pose.Value[0];
                    pose.Key.localEulerAngles = pose.Value[1];
                    pose.Key.localScale = pose.Value[2];
                }
            }

            /// <summary>Adds the part's offset of each bone's edit type at the part's value.</summary>
            public void Apply()
            {
                foreach (var pair in _bones)
                {
                    var offset = Vector3.Lerp(pair.Key.BoneMinValue, pair.Key.BoneMaxValue, Value);
                    var t = pair.Value;
                    switch (pair.Key.BoneEditType)
                    {
                        case SkeletonBoneEditType.Position: t.localPosition += offset; break;
                        case SkeletonBoneEditType.Rotation: t.localEulerAngles += offset; break;
                        case SkeletonBoneEditType.Scale: t.localScale = Vector3.Scale(t.localScale, offset); break;
                    }
                }
            }
        }
    }
}
