using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// Classic Design pattern - Factory construct controll object
    /// </summary>
    public abstract class ControlCreator : IControlCreator, IControlDecorator
    {
        /// <summary>
        /// create a default controll game object
        /// </summary>
        /// <returns></returns>
        public abstract GameObject Create();

        /// <summary>
        /// create a default controll game object to target game object; creators that only build
        /// new objects do not support it
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public virtual GameObject Create(GameObject target)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Create a default controll game object with skins
        /// </summary>
        /// <param name="skinSuite"></param>
        /// <returns></returns>
        public GameObject CreateWithSkins(ISkinSuite skinSuite)
        {
            // Checked before creating, so a null suite never leaves an unskinned object behind.
            if (skinSuite == null)
            {
                throw new ArgumentNullException("skinSuite");
            }
            var target = Create();
            skinSuite.Apply(target);
            return target;
        }

        /// <summary>
        /// Create a default controll game object to target game object with skins
        /// </summary>
        /// <param name="target"></param>
        /// <param name="skinSuite"></param>
        /// <returns></returns>
        public GameObject CreateWithSkins(GameObject target, ISkinSuite skinSuite)
        {
            if (skinSuite == null)
            {
                throw new ArgumentNullException("skinSuite");
            }
            var result = Create(target);
            skinSuite.Apply(result);
            return result;
        }

    }
}
