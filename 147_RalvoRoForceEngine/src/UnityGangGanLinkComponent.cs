/*
 * Drives a lever's visual tilt from the objects hung on it. InitGangGan stores the rotating
 * object, axis and limits, and AddLinkForceObject and RemoveLinkForceObject keep a map of linked
 * objects. Each change to that map reruns itweenRotate, which sums mass times distance, picks a
 * target angle and tweens the stored object there with iTween. Nothing rotates in OnFixedUpdate.
 * InitGangGan must run before any add, remove or enable call, since those read
 * gangGanProperty.GangGanChiObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace RalvoRo.ForceEngine
{
    public class UnityGangGanLinkComponent : GangGanLinkComponent
    {
        /// <summary>
        /// Keyed by ForceObject.ObjectId, so each object can be linked once; the stored type and
        /// signed distance feed the moment sum.
        /// </summary>
        Dictionary<string, ForceObjectInfo> linkedObjects = new Dictionary<string, ForceObjectInfo>();

        /// <summary> 杠杆的刚体属性控制器  并且控制旋转    </summary>
        UnityRigidbodyComponent rigidbodyComp;
        Rigidbody UnityRigidbody;
      
        /// <summary>
        /// 用于保存移动点的信息
        /// </summary>
        GangGanProperty gangGanProperty;

        /// <summary>
        /// Counts the entries whose type is 1; add and remove keep it in step, and itweenRotate
        /// uses zero to switch to the distance-proportional angle.
        /// </summary>
        int countType1 = 0;


        System.Action<bool, float> callbackAngle;

        /// <summary> 是否允许杠杆旋转 </summary>
        bool isRotateEnabled = true;

        internal override void OnInit(ForceObject owner)
        {
            base.OnInit(owner);
            rigidbodyComp = owner.GetComponent<UnityRigidbodyComponent>();
            if (rigidbodyComp == null)
                rigidbodyComp = owner.AddComponent<UnityRigidbodyComponent>();
            UnityRigidbody = rigidbodyComp.UnityRigidbody;
        }


        /// <summary>
        /// 新加逻辑实现(2023年4月12日20:15:34)
        /// </summary>
        /// <param name="gangGanChiObject"></param>
        /// <param name="rotationDirect"></param>
        /// <param name="limitRotationAngleType1"></param>
        /// <param name="limitRotationAngleType2"></param>
        /// <param name="distance"></param>
        public override void InitGangGan(Transform gangGanChiObject, string rotationDirect, float limitRotationAngleType1, float limitRotationAngleType2, float distance = 0.025f)
        {
            // Replaces the whole struct, so a second InitGangGan discards the earlier object, axis
            // and limits; it does not start a rotation by itself.
            gangGanProperty = new GangGanProperty();
            gangGanProperty.GangGanChiObject = gangGanChiObject;
            gangGanProperty.RotateDirect = rotationDirect;
            gangGanProperty.LimitRotationAngleType1 = limitRotationAngleType1;
            gangGanProperty.LimitRotationAngleType2 = limitRotationAngleType2;
            gangGanProperty.Limitdistance = distance;
        }
        
        internal struct GangGanProperty
        {
            //杠杆秤砣
            internal Transform GangGanChiObject;
            //杠杆旋转的方向
            internal string RotateDirect;
            //杠杆旋转的极限角度One
            internal float LimitRotationAngleType1;
            //杠杆旋转的极限角度Two
            internal float LimitRotationAngleType2;
            //秤砣移动极限范围，以米为单位
            internal float Limitdistance;

            /// <summary>
            /// Only the exact strings X, Y and Z map to a unit axis; any other value gives
            /// Vector3.zero, which makes itweenRotate target a zero rotation.
            /// </summary>
            internal Vector3 getRotitionDirect()
            {
                Vector3 tar = Vector3.zero;
                switch (RotateDirect)
                {
                    case "X":
                        tar = new Vector3(1, 0, 0);
                        break;
                    case "Y":
                        tar = new Vector3(0, 1, 0);
                        break;
                    case "Z":
                        tar = new Vector3(0, 0, 1);
                        break;
                    default:
                        break;
                }

                return tar;
            }
        }
        /// <summary>
        /// 物体连接杆添加物体
        /// </summary>
        /// <param name="distance">连接物体的距离</param>
        /// <param name="linkForceObject">被加入对象</param>
        /// <returns></returns>
        public override bool AddLinkForceObject(float distance, ForceObject linkForceObject, int ObjectType = 1)
        {
            // Duplicates are rejected before any state changes, so countType1 is never counted
            // twice for one object.
            if (linkedObjects.ContainsKey(linkForceObject.ObjectId))
            {
                Debug.LogError("已经添加了该元器件");
                return false;
            }
            

            //Type ==1   该方法只计算秤砣的挂载情况，不考虑移动平衡螺母的情况
            if (ObjectType==2 && Mathf.Abs(distance) > gangGanProperty.Limitdistance)
            {
                Debug.LogError("平衡螺母超出了可调范围");
                return false;
            }

            ForceObjectInfo info = new ForceObjectInfo();
            info.obj = linkForceObject;
            info.type = ObjectType;
            info.distance = distance;

            linkedObjects.Add(linkForceObject.ObjectId, info);
            if (ObjectType == 1)
                countType1++;
            // While rotation is disabled this returns at once, and the new target is applied on
            // the next enable.
            itweenRotate();
            return true;
        }
        /// <summary>
        /// 移除链接点
        /// </summary>
        public override bool RemoveLinkForceObject(string objectId)
        {
            if (string.IsNullOrEmpty(objectId)) { Debug.LogError("ForceObjectId无效"); return false; }
            if (!linkedObjects.TryGetValue(objectId, out var info)) { Debug.LogError("不存在指定的连接物"); return false; }
            if (info.type == 1)
                countType1 -= 1;
            linkedObjects.Remove(objectId);
            itweenRotate();
            return true;
        }

        public override void IsEnablePingHengRotate(bool isEnableRotate)
        {
            isRotateEnabled = isEnableRotate;
            // Disabling stops the running tween and leaves the lever where it is; enabling
            // recomputes the target from the current links and tweens toward it.
            if (!isEnableRotate)
                itweenStop();
            else
                itweenRotate();
            
        }   
        public override void RegisterRotationCallBack(Action<bool, float> callback)
        {
            callbackAngle = callback;
        }
        internal override void OnFixedUpdate(float dt)
        {
        }

        /// <summary>
        /// 新代码--先暂时使用itween 进行旋转
        /// </summary>
        private void itweenRotate()
        {
            if (!isRotateEnabled)
                return;
            float targetAngle = 0;
            // With no type 1 objects, the angle is proportional to the summed distance. With at
            // least one, the sign of the summed moment picks plus or minus
            // LimitRotationAngleType1.
            if (countType1 == 0)
                targetAngle = GetTargetAngleType2();
            else
                targetAngle = GetTargetAngle();
            // Scales the unit axis by the angle; for example, axis Z and 12 degrees give (0, 0,
            // 12) as the Euler target.
            Vector3 r = gangGanProperty.getRotitionDirect() * targetAngle;

            itweenRotate(gangGanProperty.GangGanChiObject.gameObject, r);
        }

        internal void itweenRotate(GameObject obj,Vector3 distanceAngle)
        {
            // Tweens obj to the given Euler rotation over 2 seconds, using an elastic ease-out
            // that overshoots before settling.
            Hashtable h = new Hashtable();
            h.Add("rotation", distanceAngle);
            h.Add("easetype", iTween.EaseType.easeOutElastic);
            h.Add("time", 2);
            iTween.RotateTo(obj, h);
        }

        internal void itweenStop()
        {
            // Stops the iTween animations running on this lever's rotating object.
            iTween.Stop(gangGanProperty.GangGanChiObject.gameObject);
        }
        /// <summary>
        /// 获取目标点的最大偏转角度
        /// </summary>
        /// <returns></returns>
        private float GetTargetAngle()
        {
            float alldis = 0;
            float rv= GetAllLiju(out alldis);
            // Example: mass 2 at -0.1 and mass 1 at 0.3 sum to 0.1, so the result is
            // +LimitRotationAngleType1; an empty map gives 0 and a level lever.
            if (rv > 0)
            {
                return (gangGanProperty.LimitRotationAngleType1);
            }
            else if (rv < 0)
            {
                return (-1*gangGanProperty.LimitRotationAngleType1);
            }
            else
            {
                return (0);
            }
        }

        /// <summary>
        /// 获取目标点的最大偏转角度
        /// </summary>
        /// <returns></returns>
        private float GetTargetAngleType2()
        {
            float alldis = 0;
            GetAllLiju(out alldis);
            float limitDis = gangGanProperty.Limitdistance;
            // Example: LimitRotationAngleType2 10, Limitdistance 0.025 and summed distance 0.0125
            // give 10 * 0.0125 / 0.025 = 5 degrees. The result grows linearly and passes the limit
            // once the summed distance exceeds Limitdistance.
            return (gangGanProperty.LimitRotationAngleType2 * alldis / limitDis);
        }

        private float GetAllLiju(out float alldis)
        {
            float newleft = 0;
            alldis = 0;
            foreach (var item in linkedObjects)
            {
                ForceObjectInfo info = item.Value;
                // Each linked object must carry a UnityRigidbodyComponent; its Mass times the
                // signed distance is that object's moment.
                float newdis = info.obj.GetComponent<UnityRigidbodyComponent>().Mass * (info.distance);

                newleft += newdis;
                alldis += info.distance;
            }

            // Sums within 0.001 of zero count as balanced, so rounding in mass or distance does
            // not tip the lever.
            if (Math.Abs(newleft) <= 0.001f)
            {
                newleft = 0;
            }

            return  newleft;
        }

        internal override void OnDestroy()
        {
        }

        internal override void OnDisable()
        {
        }

        internal override void OnEnable()
        {
        }

        internal override void WakeUp()
        {
        }

        internal struct ForceObjectInfo
        {
            internal ForceObject obj;
            internal int type;
            internal float distance;
        }
    }
}
