/*
 * Applies a skin color setting to the materials of a character's body parts. For each skin
 * template and each part model, it looks up the part's skin material info for the character's
 * physique, then the entry matching the template's body-part category. It then rewrites the
 * qualifying materials: it switches between the dark and light keyword pair, puts the template
 * texture in the matching slot and clears the other, and sets blend degree and tint. Touched model
 * names are collected in ResNames, and editable characters register the instance before the
 * callback.
 */
using System;
using System.Collections.Generic;
using HDAvartarModule;
using UnityEngine;

namespace HDAvatarEditer
{
    public class ApplySkinColor : ApplyBase
    {
        /// <summary>
        /// Cleared and refilled on each Apply that has skin color data; a model matched by several
        /// templates is listed once per match.
        /// </summary>
        public List<string> ResNames = new List<string>();


        public ApplySkinColor(CharacterBase C) : base(C) { }

        public override ApplyType Type
        {
            get { return ApplyType.SkinColor; }
        }

        public override void Apply(Action callback)
        {
            var C = Owner;
            // Without skin color data Apply returns at once, skipping UpdateApplyInst and the
            // callback.
            if (!C.Data.SkinColor.HasValue)
                return;

            var skinColor = C.Data.SkinColor.Value;
            List<RolePartObj> parts = C.AvatarRole.ModelsInBody;

            ResNames.Clear();

            foreach (SkinTemplateInfo partcolor in skinColor.SkinTemplatelist)
            {
                foreach (RolePartObj model in parts)
                {
                    var partDescriptor = C.AvatarRole.StyleConfig.QueryPartDescriptor(model.PartName);
                    var matInfo = partDescriptor.Value.QuerySkinMatInfo(m => m.RoleType == C.GetRolePhysique());
                    if (!matInfo.HasValue)
                    {
                        Debug.LogFormat("matinfo is null  ! : {0} ", model.PartName);
                        continue;
                    }

                    var partMatInfo = matInfo.Value.QuerySkinMatInfo(m => m.TexCombineName == partcolor.BodypartCate);
                    if (!partMatInfo.HasValue)
                        continue;

                    GameObject bodyObj = model.model;
                    if (bodyObj == null)
                        continue;
                    ResNames.Add(bodyObj.name);
                    SkinnedMeshRenderer renderer = bodyObj.GetComponent<SkinnedMeshRenderer>();
                    // sharedMaterials are edited in place, so every renderer using these materials
                    // shows the change; the array is assigned back afterwards.
                    Material[] bodyMats = renderer.sharedMaterials;

                    for (int i = 0; i < bodyMats.Length; i++)
                    {
                        // A material qualifies if its name contains the role's default cloth
                        // material name or its shader name contains the style's shader name.
                        if (bodyMats[i].name.Contains(RetargetAvatar.RoleDefaltMatInClothName) || bodyMats[i].shader.name.Contains(C.AvatarRole.StyleConfig.Style.Value.ShaderName))
                        {
                            if (skinColor.isDarken)
                            {
                                bodyMats[i].EnableKeyword("DARKSKINCOL_TYPE");
                                bodyMats[i].DisableKeyword("LIGHTSKINCOL_TYPE");
                                bodyMats[i].SetTexture("_LightSkinColTex", null);
                                bodyMats[i].SetTexture("_DarkSkinColTex", partcolor.SkinTemplate);
                            }
                            else
                            {
                                bodyMats[i].EnableKeyword("LIGHTSKINCOL_TYPE");
                                bodyMats[i].DisableKeyword("DARKSKINCOL_TYPE");
                                bodyMats[i].SetTexture("_DarkSkinColTex", null);
                                bodyMats[i].SetTexture("_LightSkinColTex", partcolor.SkinTemplate);
                            }

                            bodyMats[i].SetFloat("_ModDegree", skinColor.modDegree);
                            bodyMats[i].SetColor("_SkinMultiColor", skinColor.modCol);
                        }
                    }

                    renderer.sharedMaterials = bodyMats;
                }
            }

            if (C.IsSupportEdit)
            {
                C.UpdateApplyInst(this);
            }
            if (callback != null)
                callback();




        }

        public override void RemoveApply()
        {
        }

    }
}
