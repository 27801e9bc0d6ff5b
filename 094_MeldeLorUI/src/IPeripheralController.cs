/*
 * Declares one parameterless Update method for peripheral controllers to implement.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    public interface IPeripheralController
    {
        void Update();
    }
}
