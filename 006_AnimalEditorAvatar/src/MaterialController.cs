/*
 * Drives one material slot described by an AnimalSkinMaterial, which lists shader options and the
 * currently selected one. A single Material instance is created up front and reused: switching
 * options changes its shader, keywords, floats and adjustable properties instead of replacing it.
 * Apply rebuilds the list of adjustable properties, asks the asset loader for the shader, then
 * sets fixed values and keywords. It then queues each property's own apply as a task on an
 * AsyncSpawn and starts them together. Failures at each stage are reported through the callback as
 * a failed AsyncResult. HasProperty, SetTexture and Reset all work against the current adjust
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    public class MaterialController : IMaterialController
    {
        private Material _material;
        private readonly AnimalSkinMaterial _matItem;
        private readonly IAssetManager _loader;
        private Shader _shader;
        /// <summary>
        /// 已前加载的Shader
        /// </summary>
        private static readonly Dictionary<string, Shader> _shaderDict = new Dictionary<string, Shader>();
        /// <summary>
        /// Tries Shader.Find first, then Resources at "Shader/{name}". Returns null and logs a
        /// warning when neither finds it.
        /// </summary>
        private static Shader LoadShader(string name)
        {
            if (!_shaderDict.ContainsKey(name))
            {
                var shader = Shader.Find(name);
                if (!shader)
                {
                    shader = Resources.Load<Shader>(string.Format("Shader/{0}", name));
                }
                if (shader)
                {
                    _shaderDict.Add(name, shader);
                }
                else
                {
                    Debug.LogWarningFormat("没有找到Shader: {0}", name);
                    return null;
                }
            }
            return _shaderDict[name];
        }

        private List<IMaterialAdjust> _materialAdjustList = new List<IMaterialAdjust>();
        public List<IMaterialAdjust> MaterialAdjustList { get { return _materialAdjustList; } }

        public MaterialController(AnimalSkinMaterial matItem, IAssetManager texLoader)
        {
            _matItem = matItem;
            _loader = texLoader;
            // The constructor uses the current option's shader, or Unity's legacy diffuse shader
            // when it cannot be found, so _material is never built without a shader.
            _shader = Shader.Find(matItem.Current.Shader) ?? Shader.Find("Legacy Shaders/Diffuse");
            _material = new Material(_shader)
            {
                name = matItem.Name,
            };
        }

        /// <summary>
        /// Only changes the selected index. Nothing on the material changes until Apply is called.
        /// </summary>
        public void ChangeMaterial(int index)
        {
            if (index < 0 || index > _matItem.Options.Count)
            {
                return;
            }
            _matItem.Index = index;
        }

        /// <summary>
        /// Selects the option and applies it at once. An index that fails the range check returns
        /// without calling completeAction.
        /// </summary>
        public void ChangeMaterial(int index, Action<AsyncResult> completeAction, ProgressAction progressAction = null)
        {
            if (index < 0 || index > _matItem.Options.Count)
            {
                return;
            }
            _matItem.Index = index;
            Apply(completeAction, progressAction);
        }

        /// <summary>
        /// Discards the previous adjusts and creates one per texture, float and colour entry, in
        /// that order, all bound to the same _material.
        /// </summary>
        private void CreateMaterial(MaterialData matData)
        {
            _materialAdjustList.Clear();
            if (matData.TextureList != null)
            {
                foreach (var matTex in matData.TextureList)
                {
                    _materialAdjustList.Add(new MaterialAdjustTexture(_material, matTex, _loader));
                }
            }
            if (matData.FloatList != null)
            {
                foreach (var matFloat in matData.FloatList)
                {
                    _materialAdjustList.Add(new MaterialAdjustFloat(_material, matFloat));
                }
            }
            if (matData.ColorList != null)
            {
                foreach (var matColor in matData.ColorList)
                {
                    _materialAdjustList.Add(new MaterialAdjustColor(_material, matColor));
                }
            }
        }

        public string Name { get { return _matItem.Name; } }
        public Shader Shader { get { return _shader; } }
        public Material Material { get { return _material; } }
        public Texture2D[] Textures { get { return _materialAdjustList.Where(adj => adj is MaterialAdjustTexture).Select(adj => (adj as MaterialAdjustTexture).Texture).ToArray(); } }
        public MaterialData MaterialData { get { return _matItem.Current; } }
        public AnimalSkinMaterial MaterialItem { get { return _matItem; } }
        /// <summary>
        /// Reports failure at once when the current option is null, without touching the material.
        /// </summary>
        public void Apply(Action<AsyncResult> callback, ProgressAction progressAction = null)
        {
            var matData = _matItem.Current;
            if (matData == null)
            {
                if(callback != null) { callback(AsyncResult.GetFailed(string.Format("材质部位\"{0}\"应用失败: 当前索引无效! ", _matItem.Name))); }
                return;
            }
            // The adjust list is rebuilt before the shader load, so HasProperty and SetTexture see
            // the new option's properties even while the load is still pending.
            CreateMaterial(matData);
            // The shader comes from the asset loader as a LoadAssetInfo, and the rest of the setup
            // runs in this callback.
            _loader.Load(AnimalAssetType.Material, matData.Shader, (obj) =>
            {
                _shader = (obj as LoadAssetInfo).Asset as Shader;
                if (_shader)
                {
                    _material.shader = _shader;
                    // A RenderQueue of 0 leaves the material's current render queue as it is.
                    if (matData.RenderQueue != 0)
                    {
                        _material.renderQueue = matData.RenderQueue;
                    }
                    if (matData.FixedFloatList != null)
                    {
                        foreach (var fixedFloat in matData.FixedFloatList)
                        {
                            _material.SetFloat(fixedFloat.Name, fixedFloat.Value);
                        }
                    }
                    if (matData.KeywordList != null)
                    {
                        foreach (var keyword in matData.KeywordList)
                        {
                            if (keyword.Value)
                            {
                                _material.EnableKeyword(keyword.Name);
                            }
                            else
                            {
                                _material.DisableKeyword(keyword.Name);
                            }
                        }
                    }
                    // The outer callback is handed to AsyncSpawn, which receives each adjust's
                    // result through the cb passed to its task.
                    var asyncSpawn = new AsyncSpawn(callback);
                    foreach (var materialAdjust in _materialAdjustList)
                    {
                        // Each adjust takes its own progress handle with weight 1. On success the
                        // task's completion is routed through it, and on failure cb is called
                        // directly.
                        var once_progressAction = progressAction != null ? progressAction.GetProgressAsync(1) : null;
                        // The property name is read before the task is queued so the failure
                        // message can name the property.
                        var adjustName = materialAdjust.PropertyName;
                        asyncSpawn.Add((cb) =>
                        {
                            materialAdjust.Apply((result) =>
                            {
                                if (result)
                                {
                                    if(once_progressAction != null)
                                    {
                                        once_progressAction(()=> { cb(AsyncResult.Success); });
                                    }
                                    else
                                    {
                                        if (cb != null) { cb(AsyncResult.Success); }
                                    }
                                }
                                else
                                {
                                    if (cb != null) { cb(AsyncResult.GetFailed(string.Format("材质属性\"{0}\"应用失败: {1}", adjustName, result.ErrorMsg))); }
                                }

                            });
                        });
                    }
                    asyncSpawn.Do();
                }
                else
                {
                    // When the shader load yields no shader, the method reports failure and
                    // applies none of the adjusts, even though the adjust list was already
                    // rebuilt.
                    if (callback != null) { callback(AsyncResult.GetFailed(string.Format("加载Shader\"{0}\"失败! ", matData.Shader))); }
                }
            });
        }

        /// <summary>
        /// Hands reset to every adjust in the current list. The shader, keywords and fixed floats
        /// are left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (var adjust in _materialAdjustList)
            {
                adjust.Reset();
            }
        }

        public bool HasProperty(MaterialAdjustType type, string propertyName)
        {
            return _materialAdjustList.FirstOrDefault(ma => ma.Type == type && ma.PropertyName == propertyName) != null;
        }

        /// <summary>
        /// Returns false when the current option has no texture property with that name. Otherwise
        /// the matching texture adjust sets the texture.
        /// </summary>
        public bool SetTexture(string propertyName, Texture2D texture)
        {
            var matAdjTex = _materialAdjustList.OfType<MaterialAdjustTexture>().FirstOrDefault(ma => ma.PropertyName == propertyName);
            if (matAdjTex == null)
            {
                return false;
            }
            matAdjTex.SetTexture(texture);
            return true;
        }

        public void Clear()
        {
            // Destroys the material and drops the reference, so Material returns null afterwards
            // and later calls that use it cannot work.
            Texture2D.DestroyImmediate(_material);
            _material = null;
        }
    }

}
