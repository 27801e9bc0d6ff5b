/*
 * Declares the abstract component API that links force objects to a GangGan setup: one-time
 * initialisation with a child transform, a rotation direction and two limit angles, then adding
 * linked objects with a distance and removing them by id string, toggling PingHeng rotation and
 * registering a callback that takes a bool and a float.
 */
using System;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public abstract class GangGanLinkComponent : BasePhysicsComponent
    {
        public abstract void InitGangGan(Transform gangGanChiObject, string rotationDirect, float limitRotationAngleType1, float limitRotationAngleType2, float distance = 0.025f);
        
        public abstract bool AddLinkForceObject(float distance, ForceObject linkForceObject, int ObjectType = 1);
        
        public abstract bool RemoveLinkForceObject(string objectId);

        public abstract void IsEnablePingHengRotate(bool isEnableRotate);

        public abstract void RegisterRotationCallBack(Action<bool, float> callback);
    } 
}
