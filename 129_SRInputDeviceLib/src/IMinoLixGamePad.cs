using System;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// A pad is also an IMinoLixPart. ID and gameobject have public setters, so any caller can
    /// change them after creation; code that finds a pad by either value should expect that.
    /// Default argument values are taken from the declared type at the call site. So Raycaster()
    /// called through this interface always passes Raycaster3D, and ChangePadModel always passes a
    /// null callBack, whatever an implementation declares. GetGamePadPosition and GetGamePadRay
    /// return nullable values; check HasValue before reading Value, which throws when empty.
    /// GetCursor hands its result to the callback rather than returning it. The Shock strength is
    /// documented as 1 to 255.
    /// </summary>
    public interface IMinoLixGamePad : IMinoLixPart
    {
        /// <summary>
        /// Whether there is a key pressed..
        /// </summary>
        /// <value>
        /// <c>true</c> if [any key down]; otherwise, <c>false</c>.
        /// </value>
        bool anyKeyDown { get; }
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        int ID { get; set; }
        /// <summary>
        /// Gets or sets the gameobject.
        /// </summary>
        /// <value>
        /// The gameobject.
        /// </value>
        GameObject gameobject { get; set; }
        /// <summary>
        /// Gets the raycaster.
        /// </summary>
        /// <param name="raycastType">Type of the raycast.</param>
        /// <returns></returns>
        ISRRaycaster Raycaster(SRRaycastMode raycastType = SRRaycastMode.Raycaster3D);
        /// <summary>
        /// Adds the raycaster.
        /// </summary>
        /// <param name="raycastType">Type of the raycast.</param>
        /// <returns></returns>
        ISRRaycaster AddRaycaster(SRRaycastMode raycastType);
        /// <summary>
        /// Gets the position of the game pad.
        /// </summary>
        /// <returns></returns>
        Vector3? GetGamePadPosition();
        /// <summary>
        /// Gets the game pad ray.
        /// </summary>
        /// <returns></returns>
        Ray? GetGamePadRay();

        /// <summary>
        /// Plays the animation.
        /// </summary>
        /// <param name="strAni">The string ani.</param>
        void PlayAnimation(string strAni);
        /// <summary>
        /// Sets the model show.
        /// </summary>
        /// <param name="bShow">if set to <c>true</c> [b show].</param>
        void SetModelShow(bool bShow);
        /// <summary>
        /// Processes the input place (equal to ISRControllerInput.Update());
        /// </summary>
        void Process();
        /// <summary>
        /// Is3s the DDevice.
        /// </summary>
        /// <returns></returns>
        bool Is3DDevice();
        /// <summary>
        /// Gets the index of the control.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        int GetControlIndex(Transform target);
        /// <summary>
        /// Pad vibration.
        /// </summary>
        /// <param name="time">Vibration time.</param>
        /// <param name="strength">The strength (1-255).</param>
        /// <returns></returns>
        bool Shock(float time, int strength);
        /// <summary>
        /// Gets the cursor.
        /// </summary>
        /// <param name="action">The action.</param>
        void GetCursor(Action<GameObject> action);
        /// <summary>
        /// Changes the pad model.
        /// </summary>
        /// <param name="abObject">The ab object.</param>
        /// <param name="callBack">The call back.</param>
        void ChangePadModel(GameObject abObject, Action<GameObject> callBack = null);
        /// <summary>
        /// Sets the model local rotation.
        /// </summary>
        /// <param name="rotation">The rotation.</param>
        void SetModelLocalRotation(Vector3 rotation);
        /// <summary>
        /// Sets the model local scate.
        /// </summary>
        /// <param name="scale">The scale.</param>
        void SetModelLocalScate(Vector3 scale);
        /// <summary>
        /// Sets the model local positon.
        /// </summary>
        /// <param name="pos">The position.</param>
        void SetModelLocalPositon(Vector3 pos);
        /// <summary>
        /// Destroys this instance.
        /// </summary>
        void Destroy();
        /// <summary>
        /// Checks the raycast exist.
        /// </summary>
        void CheckRaycastExist();
    }
}
