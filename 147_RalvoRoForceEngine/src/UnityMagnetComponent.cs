/*
 * Holds a magnet's coefficient, flux density and surface area in a MagnetData struct, derives a
 * force magnitude and a reach radius from them, and registers the attract flag with
 * ForceMagnetMgr. CalculateAdsorbPos raycasts from an attracted point toward the magnet to report
 * where it lands on the original object. The collision and lifecycle hooks are empty.
 */
using System;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class UnityMagnetComponent : MagnetComponent, ICollisionHandler
    {
        public struct MagnetData
        {
            public float MagnetForce;
            public float KCoefficient;
            public float BMagnitude;
            public float SSuperficialArea;              //磁体表面积
        }
        private bool isStatic;
        private ForceEngineHelper physicHelper;
        private Transform transform;
        public override bool IsStatic { get => isStatic; set => isStatic = value; }
        /// <summary>
        /// 磁每
        /// </summary>
        public override float KCoefficient
        {
            set => _magnetData.KCoefficient = value;
            get => _magnetData.KCoefficient;
        }
        public override float OuterRadius
        {
            get => _outerRadius;
            set
            {
                // A value of -1 means the radius is derived from GetDistance at set time; for
                // example, K 0.2 and B 100 give 20. Later changes to K or B do not update it.
                if (value == -1)
                    _outerRadius = GetDistance();
                else
                    _outerRadius = value;
            }
        }
        /// <summary>
        /// 磁通密度
        /// </summary>
        public override float BMagnitude
        {
            get => _magnetData.BMagnitude;
            set => _magnetData.BMagnitude = value;
        }

        /// <summary>
        /// 磁体表面积
        /// </summary>
        public override float SSuperficialArea
        {
            get => _magnetData.SSuperficialArea;
            set => _magnetData.SSuperficialArea = value;
        }

        private float _magnetForce = 20.0f;
        private float _outerRadius = 21;
        private bool _bAttract;
        public override bool Attract
        {
            get =>_bAttract;
            set
            {
                // The manager learns the new flag, keyed by this owner's ObjectId, before the
                // local field is updated.
                ForceMagnetMgr.Instance.setIsMagnetObject(forceObject.ObjectId,value);
                _bAttract = value;

            }
        }
        private Vector3 _CurrentMagneticForce = Vector3.zero;
        Collider[] _objects = new Collider[100];

        private MagnetData _magnetData;
        /// <summary>
        /// With the defaults of K 0.2, B 100 and area 1, GetMagneticForce returns 0.2 * 100 * 1 =
        /// 20, the same as the initial _magnetForce.
        /// </summary>
        public void InitMagnetData(float kCoefficient = 0.2f, float bMagnitude = 100.0f, float sSuperficialArea = 1.0f)
        {
            _magnetData.KCoefficient = kCoefficient;
            _magnetData.BMagnitude = bMagnitude;
            _magnetData.SSuperficialArea = sSuperficialArea;
        }

        /// <summary> 计算吸附点 </summary>
        public void CalculateAdsorbPos(int originalId, Vector3 magnetPos, Vector3 adsorbedPos, Action<Vector3> callback = null)
        {
            // The ray starts at the attracted point and aims at the magnet, so the first hit is
            // the surface that faces the magnet.
            Ray ray = new Ray(adsorbedPos, magnetPos - adsorbedPos);
            Debug.DrawLine(magnetPos, adsorbedPos, Color.red);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                // The callback runs only when that first hit belongs to the GameObject whose
                // instance ID is originalId; a hit on anything in between is ignored.
                if (hitInfo.collider.gameObject.GetInstanceID() == originalId)
                {
                    if (callback != null)
                    {
                        callback(hitInfo.point);
                    }
                }
                Debug.DrawLine(ray.origin, hitInfo.point, Color.green);
            }
        }
        /// <summary> 获取磁体作用力 </summary>
        public float GetMagneticForce()
        {
            return _magnetData.KCoefficient * _magnetData.BMagnitude * _magnetData.SSuperficialArea;
        }
        
        public Vector3 GetCurrentMagneticForce { set => _CurrentMagneticForce = value; get => _CurrentMagneticForce; }
        
        /// <summary> 计算磁体与磁体之间合力最大距离,牛顿 </summary>
        public float GetDistance()
        {
            // Reach equals K times B with area left out; for example, 0.2 * 100 = 20.
            return (KCoefficient * BMagnitude) ;
        }

        internal override void OnInit(ForceObject owner)
        {
            base.OnInit(owner);
            InitUnityPhysic(owner.UnityObject);
            // The force is sampled once here, so InitMagnetData must run before OnInit for its
            // values to count; a struct that was never set gives 0.
            _magnetForce = GetMagneticForce();
        }

        internal void InitUnityPhysic(GameObject gameObject)
        {
            transform = gameObject.transform;
        }

        internal override void OnFixedUpdate(float dt)
        {
        }

        internal override void OnEnable()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnDestroy()
        {
        }

        public void OnCollisionEnter(Collision collision)
        {
        }

        public void OnCollisionStay(Collision collision)
        {
        }

        public void OnCollisionExit(Collision collision)
        {
        }

        internal override void WakeUp()
        {
        }
    }
}
