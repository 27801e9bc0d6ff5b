/*
 * Binds one editable material property to its stored data: each adjuster keeps the material and a
 * MatProperty record, Apply pushes the record's value into the material and reports through the
 * callback, and Reset only resets the record, so the material changes on the next Apply or setter.
 * Color and float adjusters apply at once; the texture adjuster resolves an option index to a Guid
 * and loads the texture through the asset manager before setting it.
 */
using System;
using AnimalEditor.Common;
using Object = UnityEngine.Object;
using UnityEngine;

namespace AnimalEditor.Avatar
{
    /// <summary>
    /// 材质属性调整。用于动物材质属性调整。。
    /// </summary>
    public  abstract class MaterialAdjust<T>:IMaterialAdjust where T : MatProperty<T>
    {
        protected Material _material;
        /// <summary>
        /// Shared record; each subclass also keeps it cast to its own data type.
        /// </summary>
        protected MatAdjustableProperty<T> _matProerty;
        public abstract MaterialAdjustType Type { get; }

        protected MaterialAdjust(Material material, MatAdjustableProperty<T> adjustInfo)
        {
            _material = material;
            _matProerty = adjustInfo;
        }

        public string PropertyName => _matProerty.Name;

        public abstract void Apply(Action<AsyncResult> callback = null,Action<float> progress=null);
        public abstract void Reset();
    }

    public class MaterialAdjustColor : MaterialAdjust<MatColorData>
    {
        private MatColorData _colorAdjustInfo;

        public MaterialAdjustColor(Material material, MatColorData adjustInfo) : base(material, adjustInfo)
        {
            _colorAdjustInfo = (MatColorData)_matProerty;
        }

        public override MaterialAdjustType Type => MaterialAdjustType.Color;

        public override void Apply(Action<AsyncResult> callback = null, Action<float> progress = null)
        {
            Color = _colorAdjustInfo.Color;
            callback?.Invoke(AsyncResult.Success);
        }

        public override void Reset()
        {
           _colorAdjustInfo.Reset();
        }


        public Color Color
        {
            // A material lacking the property reads as the default Color, all components zero.
            get { return _material.HasProperty(_colorAdjustInfo.Name) ? _material.GetColor(_colorAdjustInfo.Name) : new Color(); }
            set
            {
                // Writes the record first and then the material, so a later Apply reproduces the
                // same color.
                _colorAdjustInfo.Color = value;
                _material.SetColor(_colorAdjustInfo.Name,_colorAdjustInfo.Color);
            }
        }
    }

    public class MaterialAdjustFloat : MaterialAdjust<MatFloatData>
    {
        private MatFloatData _floatAdjustInfo;

        public MaterialAdjustFloat(Material material, MatFloatData adjustInfo) : base(material, adjustInfo)
        {
            _floatAdjustInfo = (MatFloatData)_matProerty;
        }

        public override MaterialAdjustType Type => MaterialAdjustType.Float;

        public override void Apply(Action<AsyncResult> callback=null,Action<float> progress=null)
        {
            Value = _floatAdjustInfo.Value;
            callback?.Invoke(AsyncResult.Success);
        }

        public override void Reset()
        {
            _floatAdjustInfo.Reset();
        }

        public float Min
        {
            get { return _floatAdjustInfo.Min; }
        }

        public float Max
        {
            get { return _floatAdjustInfo.Max; }
        }

        public float Value
        {
            // Reads the material directly, so after Reset it can differ from the record until
            // Apply runs.
            get { return _material.GetFloat(_floatAdjustInfo.Name); }
            set
            {
                // Clamped before storing: with Min 0 and Max 1, setting 1.5 stores and writes 1.
                _floatAdjustInfo.Value = Mathf.Clamp(value, _floatAdjustInfo.Min, _floatAdjustInfo.Max);
                _material.SetFloat(_floatAdjustInfo.Name, _floatAdjustInfo.Value);
            }
        }
    }

    public class MaterialAdjustTexture : MaterialAdjust<MatTextureData>
    {
        private MatTextureData _textureAdjustInfo;
        private IAssetManager _loader; //贴图加载
        /// <summary>
        /// Last texture applied, from either a load or SetTexture; SetIndex reuses it for a
        /// negative index.
        /// </summary>
        private Texture2D _tex;

        public MaterialAdjustTexture(Material material, MatTextureData adjustInfo, IAssetManager loader) : base(material, adjustInfo)
        {
            _textureAdjustInfo = adjustInfo;
            _loader = loader;
        }

        public Texture2D Texture
        {
            get { return _tex; }
        }
        public override MaterialAdjustType Type => MaterialAdjustType.Texture;

        public override void Apply(Action<AsyncResult> callback, Action<float> progress=null)
        {
            // The stored Index drives the load; after SetTexture it is -1, so Apply reapplies _tex
            // instead of loading an option.
            SetIndex(_textureAdjustInfo.Index,callback,progress);
        }

        public override void Reset()
        {
            // Resets only the record; the material keeps its texture until the next Apply.
            _textureAdjustInfo.Reset();
        }

        public TextureType TextureType
        {
            get { return _textureAdjustInfo.Type; }
        }

        public TextureInfo[] Options
        {
            get { return _textureAdjustInfo.Options; }
        }

        public string Guid
        {
            get { return _textureAdjustInfo.Options[_textureAdjustInfo.Index].Guid; }
        }

        public int Index
        {
            get { return _textureAdjustInfo.Index; }
            set { _textureAdjustInfo.Index = value; }
        }

        public void SetIndex(int idx,Action<AsyncResult> callback,Action<float> progress)
        {
            if (_textureAdjustInfo.Options == null || _textureAdjustInfo.Options.Length == 0)
            {
                // An empty option list is logged and still reported as Success.
                Debug.LogWarning(string.Format("{0}\"{1}\"可选贴图列表为空", _material.name, PropertyName));
                callback?.Invoke(AsyncResult.Success);
                return;
            }
            // A negative index keeps the texture set directly; too-high indices are clamped to the last option.
            if (idx < 0)
            {
                if (_tex)
                {
                    _material.SetTexture(_textureAdjustInfo.Name, _tex);
                }
                callback?.Invoke(AsyncResult.Success);
                return;
            }
            if (idx >= _textureAdjustInfo.Options.Length)
            {
                // With 3 options, idx 7 loads option 2 and stores 2 as the Index.
                idx = _textureAdjustInfo.Options.Length - 1;
            }

            var guid = _textureAdjustInfo.Options[idx].Guid;
            // Stored before the load finishes, so Guid and Index already point at the new option
            // while it loads.
            _textureAdjustInfo.Index = idx;

            // Front and Side textures load as their own asset types; Default and any other value
            // load as plain Texture.
            var textureType = AnimalAssetType.Texture;
            switch (_textureAdjustInfo.Type)
            {
                case TextureType.Front:
                    {
                        textureType = AnimalAssetType.TextureFront;
                        break;
                    }
                case TextureType.Side:
                    {
                        textureType = AnimalAssetType.TextureSide;
                        break;
                    }
                case TextureType.Default:
                default:
                    {
                        textureType = AnimalAssetType.Texture;
                        break;
                    }
            }
            // Lets the callback fire at most once for successful loads even if the loader runs
            // this lambda several times; each later texture still replaces _tex and the material's
            // texture.
            var firstCb = false;
            _loader.Load(textureType, guid,(asset) =>
                    {
                        Texture2D tex;

                        // The loaded asset is either an LodAssetInfo wrapping the texture or the
                        // Texture2D itself.
                        if ((asset as LoadAssetInfo).Asset is LodAssetInfo)
                        {
                            tex = (((asset as LoadAssetInfo).Asset as LodAssetInfo).Object);
                        }
                        else
                        {
                            tex = ((asset as LoadAssetInfo).Asset as Texture2D);
                        }

                        if (tex)
                        {
                            _tex = tex;
                            _material.SetTexture(_textureAdjustInfo.Name,tex);
                            if (!firstCb)
                            {
                                callback?.Invoke(AsyncResult.Success);
                                firstCb = true;
                            }
                        }
                        else
                        {
                            // A failed load logs the Guid, leaves the material unchanged and still
                            // reports Success.
                            Debug.LogError(string.Format("【加载材质纹理】加载{0}失败", guid));

                            callback?.Invoke(AsyncResult.Success);
                        }

                    },progress);
        }

        public void SetTexture(Texture2D texture)
        {
            _tex = texture;
            _material.SetTexture(_textureAdjustInfo.Name,texture);
            // -1 marks the texture as set directly rather than chosen from Options.
            _textureAdjustInfo.Index = -1;
        }
    }
}
