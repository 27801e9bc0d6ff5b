using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Setup data of the prison (kept-inside box) calculator; boundsOffset is bounds center minus object position.
    /// </summary>
    public class PrisonInitData
    {
        public GameObject gameObject;
        public Bounds detectBounds;
        public Vector3 boundsOffset;
    }
}
