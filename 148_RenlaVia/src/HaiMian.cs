/*
 * A sponge component records which of its colliders touch each other object. On each Update that
 * finds link data, it reads the link force from every such object and spreads it over the contact
 * colliders' total area to get one sink height per object. The contact list is filled by
 * AddObjectCollision and emptied by DeletObjectCollision. GetXiaXianImformation flattens the
 * per-collider records into JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RenlaVia
{
    /// <summary>
    /// One record per contact collider. For Box, Parameter1 and Parameter2 are the x and z sizes;
    /// for Capsule, Parameter1 is the radius. The centre is the collider's local centre, and Hight
    /// is filled in after the force is known.
    /// </summary>
    [Serializable]
    public class FinalYaLiInformation
    {
        public string type { get; set; }
        public float CenterPointx { get; set; }
        public float CenterPointy { get; set; }
        public float CenterPointz { get; set; }
        public float Parameter1 { get; set; }
        public float Parameter2 { get; set; }
        public float Parameter3 { get; set; }

        public float Mianji { get; set; }

        public float Hight { get; set; }
    }          

    public class HaiMian : MechanicComponent
    {
        /// <summary>
        /// Rebuilt on every CalculateForceFormUpObject call, so it holds only objects that were
        /// still linked during this step.
        /// </summary>
        private Dictionary<MechanicObject, UnityEngine.Vector3> finalDictForce = new Dictionary<MechanicObject, UnityEngine.Vector3>();
        private float volume = 0;  //初始化海绵的
        private float tanXingMoLiang = 0;  //初始化弹性模量
        /// <summary>
        /// Maps each object to its per-collider records. It is rebuilt alongside finalDictForce
        /// with the same keys, and it is what GetXiaXianImformation serialises.
        /// </summary>
        private Dictionary<MechanicObject, List<FinalYaLiInformation>> GetEachColliderInFor = new Dictionary<MechanicObject, List<FinalYaLiInformation>>();
        public void Init(float volume, float tanXingMoLiang)
        {
            this.volume = volume;
            this.tanXingMoLiang = tanXingMoLiang;
        }
        //可以添加多个上下物体 在这里添加多个的字典较为合理
        internal Dictionary<MechanicObject, List<Collider>> otherCollider = new Dictionary<MechanicObject, List<Collider>>();
        /// <summary>
        /// Only the first contact's own collider is recorded, and a collider already listed for the
        /// object is not added again. The collision must have at least one contact.
        /// </summary>
        internal void AddObjectCollision(MechanicObject otherColliderOject, Collision collision)
        {
            if (this.otherCollider.ContainsKey(otherColliderOject))
            {
                //然后将其中的碰撞面加入的链表里面
                if (!otherCollider[otherColliderOject].Contains(collision.contacts[0].thisCollider))
                {
                    otherCollider[otherColliderOject].Add(collision.contacts[0].thisCollider);
                }
            }
            else
            {
                //如果不存在显示在，新建一个链表新将链表存在对应的字典
                List<Collider> tempCollider = new List<UnityEngine.Collider>();//临时碰撞面
                tempCollider.Add(collision.contacts[0].thisCollider);
                this.otherCollider.Add(otherColliderOject, tempCollider);
            }
        }
        /// <summary>
        /// Removes every recorded collider for that object at once; unknown objects are ignored.
        /// </summary>
        public void DeletObjectCollision(MechanicObject otherColliderOject)
        {
            if (otherCollider.ContainsKey(otherColliderOject))
            {
                otherCollider.Remove(otherColliderOject);
            }

        }
        /// <summary>
        /// Objects with no link data are skipped entirely, so they appear in neither dictionary.
        /// </summary>
        private Dictionary<MechanicObject, UnityEngine.Vector3> CalculateForceFormUpObject()
        {
            finalDictForce = new Dictionary<MechanicObject, UnityEngine.Vector3>();
            GetEachColliderInFor = new Dictionary<MechanicObject, List<FinalYaLiInformation>>();//这个是新的存储方式，以物体为Key，值是以链表来存储面积，以及对应的体积
            foreach (var forceObject in otherCollider.Keys)
            {
                if (Owner.GetLinkData(forceObject) != null)
                {
                    // Force analysis is run again here so the link force read below is from this
                    // step. If the link disappears, only this object is skipped.
                    MechanicEngine.GetInstance().AnalysisForce(forceObject);            //这两行实现对力的强制更新， 从而在逻辑线程里做到与update函数下帧的准确判断
                    if (Owner.GetLinkData(forceObject) == null)
                    {
                        continue;
                    }
                    else
                    {
                        Vector3 finalForce = Owner.GetLinkData(forceObject).linkForceFromLinkObject;
                        finalDictForce.Add(forceObject, finalForce);    //对于每个力，计算每个碰撞面上的力以哈希表存储
                        Debug.Log("海绵受到的力为" + finalForce);
                        //---------------------------------计算碰撞器的面积，并存储对应
                        List<FinalYaLiInformation> eachInfor = new List<FinalYaLiInformation>();
                        foreach (var tempcollider in otherCollider[forceObject])
                        {
                            eachInfor.Add(newInfor(tempcollider));
                        }
                        GetEachColliderInFor.Add(forceObject, eachInfor);
                    }
                }
            }
            return (finalDictForce);

        }
        /// <summary>
        /// Colliders other than Box or Capsule produce a record with a null type and an area of 0.
        /// </summary>
        private FinalYaLiInformation newInfor(Collider col)
        {
            FinalYaLiInformation tempInfo=new FinalYaLiInformation();
            if (col is BoxCollider)
            {
                BoxCollider temp = col as BoxCollider;
                Vector3 centerPoints = temp.center;
                Vector3 Sizes = temp.size;
                float relySize= Sizes.x * Sizes.z;
               
                tempInfo.CenterPointx = centerPoints.x;
                tempInfo.CenterPointy = centerPoints.y;
                tempInfo.CenterPointz = centerPoints.z;
                tempInfo.Parameter1 = Sizes.x;
                tempInfo.Parameter2 = Sizes.z;

                tempInfo.Mianji = relySize;
                tempInfo.type = "Box";
            }
            else if (col is CapsuleCollider)
            {
                CapsuleCollider temp = col as CapsuleCollider;
                Vector3 centerPoints = temp.center;
                float radius = temp.radius;
                float relySize = 3.1415927f * radius * radius;

                tempInfo.CenterPointx = centerPoints.x;
                tempInfo.CenterPointy = centerPoints.y;
                tempInfo.CenterPointz = centerPoints.z;
                tempInfo.Parameter1 = radius;
                tempInfo.Mianji = relySize;
                tempInfo.type = "Capsule";
            }
            return tempInfo;
        }
        private void CalculateForceDataFormUpObject(Dictionary<MechanicObject, UnityEngine.Vector3> finalForce)
        {
            // Reads the entries only for objects that received a force in
            // CalculateForceFormUpObject; skipped objects are not visited here.
            foreach (var forceObject in finalForce.Keys)
            {
                Vector3 forces = finalForce[forceObject]; //当前碰撞的Rigidbody的总力
                // This lookup succeeds because CalculateForceFormUpObject adds an object to both
                // dictionaries together.
                List<FinalYaLiInformation> totalCollider = GetEachColliderInFor[forceObject];
                float SquareCollider = 0;
                float width;//统一用海绵的宽度来计算,注意！这里做了一个深度的为1统一模型处理
                for (int i = 0; i < totalCollider.Count; i++)
                {
                    SquareCollider = SquareCollider + totalCollider[i].Mianji;
                }
                // Computed as force / area · 1e-6 · volume / modulus / area. Example: force 10,
                // area 0.01, volume 0.001 and modulus 100 give 1e-6. A total area of 0 makes the
                // float division produce infinity or NaN.
                width = (forces.magnitude / SquareCollider) * Mathf.Pow(10, -6) * volume / (tanXingMoLiang) / SquareCollider;

                //在字典中更改
                List<FinalYaLiInformation> NewtempInfo = new List<FinalYaLiInformation>();
                for (int i = 0; i < totalCollider.Count; i++)
                {
                    FinalYaLiInformation tempInfo = new FinalYaLiInformation();
                    tempInfo = totalCollider[i];
                    // Every collider of the same object gets the same height.
                    tempInfo.Hight = width;
                    NewtempInfo.Add(tempInfo);
                }
                GetEachColliderInFor[forceObject] = NewtempInfo;
            }
        }
        private void Clear()
        {
            otherCollider = new Dictionary<MechanicObject, List<Collider>>();
            finalDictForce = new Dictionary<MechanicObject, Vector3>();
            GetEachColliderInFor = new Dictionary<MechanicObject, List<FinalYaLiInformation>>();
        }

        internal override void Update(float dt)
        {
            // Skips the work when the owner has no link data.
            if (Owner.GetLinkData().Count != 0)
            {
                Dictionary<MechanicObject, UnityEngine.Vector3> finalForce = CalculateForceFormUpObject();
                CalculateForceDataFormUpObject(finalForce);
            }
        }
        public string GetXiaXianImformation()
        {
            // The literal text "null" is returned when there are no records.
            string js = "null";
            List<FinalYaLiInformation> totalInfo = new List<FinalYaLiInformation>();
            //在字典中更改
            foreach (MechanicObject a in GetEachColliderInFor.Keys)
            {
                foreach (FinalYaLiInformation item in GetEachColliderInFor[a])
                {
                    totalInfo.Add(item);
                }
            }
            if(totalInfo.Count != 0)
            {
                js = JsonHelper.ListToJson(totalInfo);
            }
            return js;
        }
    }
}
