using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// The "MechanicEngine" scene object that MechanicEngine.Init creates: it steps the engine on
    /// Unity's fixed timestep.
    /// </summary>
    internal class MechanicEngineHelper : MonoBehaviour
    {
        private void FixedUpdate()
        {
            MechanicEngine.GetInstance().Update(Time.fixedDeltaTime);
        }
    }
}
