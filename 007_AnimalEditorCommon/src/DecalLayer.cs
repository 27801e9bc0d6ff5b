using System;
using AnimalEditor.GameResources;
using UnityEngine;

namespace AnimalEditor.Common
{
    /// <summary>
    /// Class for decals.
    /// </summary>
    public class DecalLayer
    {
        /// <summary>
        /// The loaded texture2D.
        /// </summary>
        public Texture2D texture;

        /// <summary>
        /// The layer reads and writes this DecalInfo's transform directly and stores no copy of the
        /// values, so each property reflects the current transform.
        /// </summary>
        readonly DecalInfo _decalInfo;

        /// <summary>
        /// DecalInfo from the decal layer.
        /// </summary>
        public DecalInfo DecalInfo { get { return _decalInfo; } }

        public DecalLayer(DecalInfo decalInfo)
        {
            _decalInfo = decalInfo;
        }

        /// <summary>
        /// Position of the Decal Layer. Call OnTransformChange when the value is changed.
        /// </summary>
        /// <value>The position.</value>
        public Vector2 Position
        {
            // Only x and y are exposed. The Vector2 is rebuilt on every get, so editing the
            // returned value does not move the layer.
            get { return new Vector2(_decalInfo.transfrom.x, _decalInfo.transfrom.y); }
            set
            {
                _decalInfo.transfrom.x = value.x;
                _decalInfo.transfrom.y = value.y;
                // The notice fires on every set, even when the value is unchanged. Handlers
                // receive the whole transform, not only the field that changed.
                if(OnTransformChange != null)
                    OnTransformChange(_decalInfo.transfrom);
            }
        }

        /// <summary>
        /// Scale of the decal layer. Call OnTransformChange when the value is changed.
        /// </summary>
        /// <value>The scale.</value>
        public float Scale
        {
            get { return _decalInfo.transfrom.scale; }
            set { _decalInfo.transfrom.scale = value;
                if (OnTransformChange != null)
                    OnTransformChange(_decalInfo.transfrom);
            }
        }

        /// <summary>
        /// Rotate of the decal layer. Call OnTransformChange when the value is changed.
        /// </summary>
        /// <value>The rotate.</value>
        public float Rotate
        {
            get { return _decalInfo.transfrom.rotate; }
            set
            {
                _decalInfo.transfrom.rotate = value;
                if (OnTransformChange != null)
                    OnTransformChange(_decalInfo.transfrom);
            }
        }

        /// <summary>
        /// Color of the decal layer. Call OnTransformChange when the value is changed.
        /// </summary>
        /// <value>The color.</value>
        public Color Color
        {
            // Alpha is held apart from Color. The three-argument Color constructor gives alpha 1,
            // and the setter ignores value.a, so opacity changes only through Alpha.
            get { return new Color(_decalInfo.transfrom.red, _decalInfo.transfrom.green, _decalInfo.transfrom.blue); }
            set
            {
                _decalInfo.transfrom.red = value.r;
                _decalInfo.transfrom.green = value.g;
                _decalInfo.transfrom.blue = value.b;
                if (OnTransformChange != null)
                    OnTransformChange(_decalInfo.transfrom);
            }
        }

        /// <summary>
        /// Alpha of the decal layer. Call OnTransformChange when the value is changed.
        /// </summary>
        /// <value>The alpha.</value>
        public float Alpha
        {
            get { return _decalInfo.transfrom.alpha; }
            set
            {
                _decalInfo.transfrom.alpha = value;
                if (OnTransformChange != null)
                    OnTransformChange(_decalInfo.transfrom);
            }
        }

        /// <summary>
        /// Occurs when Transform of the decal layer on change callback.
        /// </summary>
        public event Action<DecalTransform> OnTransformChange;
    }
}
