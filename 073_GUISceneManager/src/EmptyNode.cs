/*
 * Builds a placeholder node synchronously: a new GameObject, named Empty only in Default mode,
 * with no dependent resources (an empty list) and immediate success at full progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GUISceneManager
{
    class EmptyNode : SceneNode
    {
        public EmptyNode(SceneNodeType type) : base(type)
        { }

        public override List<string> GetDependResourceIDs()
        {
            return new List<string>();
        }

        protected override void ProtectedLoad(object data=null)
        {
            RealObject = new GameObject();
            if (mode==LoadMode.Default)
            {
                RealObject.name = "Empty";
            }
            Progress = 1;
            IsSuccess = true;
        }
    }
}
