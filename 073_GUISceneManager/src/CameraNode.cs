/*
 * Builds a node's camera object synchronously. ProtectedLoad creates a new GameObject; in Default
 * mode it names it PlayCamera and adds a Camera that starts disabled. The node reports no
 * dependent resources (null) and finishes at full progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUISceneManager
{
    sealed class CameraNode : SceneNode
    {
        public CameraNode(SceneNodeType type) : base(type)
        { }

        public override List<string> GetDependResourceIDs()
        {
            return null;
        }

        protected override void ProtectedLoad(object data = null)
        {
            RealObject = new GameObject();
            if (mode==LoadMode.Default)
            {
                RealObject.name = "PlayCamera";
                RealObject.AddComponent<Camera>().enabled=false;
            }
            Progress = 1;
            IsSuccess = true;
        }
    }
}
