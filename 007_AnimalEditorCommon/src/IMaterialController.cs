/*
 * Contract for one material under edit: it exposes the shader, material, textures, material data
 * and a list of property adjustments, switches material by index, sets textures by property name,
 * and offers Apply, Reset and Clear. HasProperty checks a property under a given adjustment type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace AnimalEditor.Common
{
    public interface IMaterialController
    {
        List<IMaterialAdjust> MaterialAdjustList { get; }
        string Name { get; }
        Shader Shader { get; }
        Material Material { get; }
        Texture2D[] Textures { get; }
        MaterialData MaterialData { get; }
        AnimalSkinMaterial MaterialItem { get; } 
        
        void ChangeMaterial(int index);
        void Apply(Action<AsyncResult> callback = null, ProgressAction progressAction = null);
        void Reset();
        bool HasProperty(MaterialAdjustType type, string propertyName);
        bool SetTexture(string propertyName, Texture2D texture);
        void Clear();
    }
}
