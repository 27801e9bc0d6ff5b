using System.Collections.Generic;
using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>
    /// A behaviour that names objects of its control kept outside the control's hierarchy (as Control.GetDetachedControls).
    /// </summary>
    public abstract class DeatchableMonobehaviour : MonoBehaviour
    {
        public abstract List<GameObject> GetDetachedControls();
    }
}
