/*
 * Classifies resource ids as cloud, local or mixed by testing whether they contain a GUID-shaped
 * substring; a mixed id holds several ids separated by commas. GetAnimalConfigToUpload uses these
 * tests on a copy of an AnimalConfig to reduce it to cloud ids only. It returns null when a skin
 * index falls out of range or when a slot or decal still refers to a local id. SetCollider maps a
 * ColliderType to the matching collider call on an avatar.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AnimalEditor.Avatar;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalModule
{
    public static class GuidHelper
    {
        /// <summary>
        /// Matches 8-4-4-4-12 groups of word characters anywhere in the string, with no anchors, so
        /// a longer id that contains such a run also counts.
        /// </summary>
        private const string GuidPattern = @"\w{8}-\w{4}-\w{4}-\w{4}-\w{12}";

        /// <summary>
        /// Returns the first GUID-shaped run inside the input, or an empty string when there is
        /// none or the input is null.
        /// </summary>
        public static string MatchGuid(string mixId)
        {
            return Regex.Match(mixId ?? string.Empty, GuidPattern).Value;
        }

        /// <summary>
        /// mixId must not be null. The first comma-separated piece containing a GUID shape is
        /// returned, or null when no piece has one.
        /// </summary>
        public static string GetCloudFromMixId(string mixId)
        {
            var ids = mixId.Split(',');
            foreach (var id in ids)
            {
                if (IsCloudId(id))
                {
                    return id;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first piece without a GUID shape, so for
        /// "local01,xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" it yields "local01", and a pure cloud id
        /// gives null.
        /// </summary>
        public static string GetLocalFromMixId(string mixId)
        {
            var ids = mixId.Split(',');
            foreach (var id in ids)
            {
                if (!IsCloudId(id))
                {
                    return id;
                }
            }

            return null;
        }
        
        public static StorageMedium GetGuidMedium(string resId)
        {
            if (string.IsNullOrEmpty(resId))
            {
                return StorageMedium.None;
            }
            else if (IsCloudId(resId))
            {
                // An id containing a GUID shape is Mixed when a comma sits between two word
                // characters; for example "local01,xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" matches
                // at "1,x".
                if (Regex.IsMatch(resId,@"\w,\w"))
                {
                    return StorageMedium.Mixed;
                }
                return StorageMedium.Cloud;
            }
            else
            {
                return StorageMedium.Local;
            }
        }

        public static bool IsCloudId(string resId)
        {
            return Regex.IsMatch(resId ?? string.Empty, GuidPattern);
        }

        /// <summary>
        /// Works on the result of Copy and returns null at the first problem found, after logging
        /// it.
        /// </summary>
        public static AnimalConfig GetAnimalConfigToUpload(this AnimalConfig animalCfg)
        {
            var uploadConfig = animalCfg.Copy();

            // Becomes null when the skeleton id has no cloud piece.
            uploadConfig.SkeletonGuid = GetCloudFromMixId(uploadConfig.SkeletonGuid);
            // The filter also rewrites each state's Guid to its cloud piece, and drops any state
            // that has none.
            uploadConfig.AnimationConfig.AmtStates = uploadConfig.AnimationConfig.AmtStates.Where(amt =>
            {
                amt.Guid = GetCloudFromMixId(amt.Guid);
                return !string.IsNullOrEmpty(amt.Guid);
            }).ToArray();
            foreach (var skinPart in uploadConfig.SkinPartList)
            {
                // Only pure Cloud ids pass here, so a Mixed skin model id is dropped. Each of the
                // two maps may be null or else must be Cloud.
                skinPart.Options = skinPart.Options.Where(skin => GetGuidMedium(skin.SkinModelGuid) == StorageMedium.Cloud
                                                                  && (skin.DMapFat == null  || GetGuidMedium(skin.DMapFat) == StorageMedium.Cloud)
                                                                  && (skin.DMapThin == null  || GetGuidMedium(skin.DMapThin) == StorageMedium.Cloud))
                    .ToArray();
                // For example, with three options left and CurrentIndex 3, the part's selection no
                // longer exists and the whole upload config is rejected.
                if (skinPart.Options.Length <= skinPart.CurrentIndex)
                {
                    Debug.LogError("蒙皮部件越界");
                    return null;
                }
            }

            if (uploadConfig.SlotParts != null)
            {
                foreach (var slotPart in uploadConfig.SlotParts)
                {
                    foreach (var adjust in slotPart.Adjusts)
                    {
                        // A non-empty local piece in any adjust's Guid rejects the config, even
                        // when a cloud piece is present as well.
                        if (!string.IsNullOrEmpty(GetLocalFromMixId(adjust.Guid)))
                        {
                            Debug.LogError($"插槽\"{adjust.Slot}\"包含本地id:{adjust.Guid}");
                            return null;
                        }
                    }
                    foreach (var texProperty in slotPart.MaterialItem.Options)
                    {
                        if (texProperty.TextureList.Any(texData => texData.Options.Any(tex => !string.IsNullOrEmpty(GetLocalFromMixId(tex.Guid)))))
                        {
                            Debug.LogError($"插槽材质\"{texProperty}\"包含本地id:{UnityClassToString.ToString(texProperty, 3)}");
                            return null;
                        }
                    }
                }
            }

            // Decal layers are optional; when present, a single layer with a local piece rejects
            // the config.
            if (uploadConfig.DecalLayers != null
                && uploadConfig.DecalLayers.Any(di => !string.IsNullOrEmpty(GetLocalFromMixId(di.Guid))))
            {
                Debug.LogError($"贴花包含本地id:{UnityClassToString.ToString(uploadConfig.DecalLayers, 3)}");
                return null;
            }
            return uploadConfig;
        }

        public static void SetCollider(this IAnimalController avatar,ColliderType type)
        {
            switch (type)
            {
                case ColliderType.Box:
                    avatar.CreateBoxCollider();
                    break;
                case ColliderType.BoneBase:
                    avatar.CreateBoneCollider();
                    break;
                // Any type other than Box and BoneBase removes every collider from the avatar.
                default:
                    avatar.RemoveAllCollider();
                    break;
            }
        }
    }
}
