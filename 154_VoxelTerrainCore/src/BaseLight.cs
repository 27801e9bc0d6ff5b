/*
 * Wraps a Unity Light found on this object or its children and keeps its color, range, intensity
 * and spot angle. Each setter stores its value and then calls UpDateAttribte, which copies every
 * setting onto that Light and raises _OnAttributeChanged. Awake gives the object a new GUID,
 * caches the Light and moves the object onto the light layer. PointLight and SpotLight fill in
 * lightName and lightType after calling this Awake.
 */
using Game.Data;
using System;
using UnityEngine;

namespace VoxelTerrainCore
{
    public class BaseLight : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake from GetGUID. LightManager's DeleteByGuid and GetLightDataByGUID find
        /// lights by matching this value.
        /// </summary>
        public string GUID;
        protected LightType lightType;
        public string LightName
        {
            get { return lightName; }
        }
        protected string lightName = "";

        protected UnityEngine.Color Color = new Color(1, 1, 1, 1);
        /// <summary>
        /// Range is held as text: SetRange writes it and GetRange parses it back, e.g. 12.5f
        /// becomes "12.5" and then 12.5 again.
        /// </summary>
        protected string Range = "10";
        protected float Intensity = 3;
        protected float SpotAngle = 30;
        protected LightHandleType lightHandleType = LightHandleType.Position;

        protected Light monoLight;

        /// <summary>
        /// PointLight and SpotLight call this first. It caches the first Light found on this object
        /// or its children, and UpDateAttribte writes to that Light.
        /// </summary>
        protected virtual void Awake()
        {
            GUID = GetGUID();
            monoLight = GetComponentInChildren<Light>();
            gameObject.layer = LayerManager.Instance.GetLayer(TerrainLayer.VoxelTerrain_Light);
        }

        public LightType GetLightType()
        {
            return lightType;
        }
        public LightHandleType GetHandleType()
        {
            return lightHandleType;
        }

        public void SetHandleType(LightHandleType handleType)
        {
            lightHandleType = handleType;
        }

        public UnityEngine.Color GetColor()
        {
            return this.Color;
        }
        public void SetColor(UnityEngine.Color color)
        {
            this.Color = color;
            UpDateAttribte();
        }

        public float GetRange()
        {
            try
            {
                // float.Parse throws on text it can't read, and the catch turns any such failure
                // into a range of 0.
                return float.Parse(this.Range);
            }
            catch
            {
                return 0;
            }
        }

        public void SetRange(float range)
        {
            this.Range = range.ToString();
            UpDateAttribte();
        }

        public float GetIntensity()
        {
            return this.Intensity;
        }

        public void SetIntensity(float intensity)
        {
            this.Intensity = intensity;
            UpDateAttribte();
        }

        public float GetSpotAngle()
        {
            return this.SpotAngle;
        }

        public void SetSpotAngle(float angle)
        {
            this.SpotAngle = angle;
            UpDateAttribte();
        }

        public virtual void SetRotation(Vector3 rotation)
        {
            this.transform.localEulerAngles = rotation;
            UpDateAttribte();
        }

        public delegate void OnAttributeChangedEvent();
        public OnAttributeChangedEvent _OnAttributeChanged;
        /// <summary>
        /// Every call copies all four values (color, spot angle, intensity and range) onto the
        /// cached Light, not just the one that changed. monoLight must already be set by Awake.
        /// Listeners on _OnAttributeChanged run after the Light is updated.
        /// </summary>
        public virtual void UpDateAttribte()
        {
            monoLight.color = GetColor();
            monoLight.spotAngle = GetSpotAngle();
            monoLight.intensity = GetIntensity();
            monoLight.range = GetRange();


            if (_OnAttributeChanged != null)
                _OnAttributeChanged();
        }


        /// <summary>
        /// Each call yields a new random GUID string in the default hyphenated form.
        /// </summary>
        public static string GetGUID()
        {
            Guid id = Guid.NewGuid();
            return Guid.NewGuid().ToString();
        }

        public enum LightHandleType
        {
            Rotate,
            Position,
        }
    }
}
