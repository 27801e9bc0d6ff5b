using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// A device camera is also an IMinoLixPart. UpdateTexture returns nothing, so m_NowTexture is
    /// the only way through this contract to read the frame it stored. Call UpdateTexture before
    /// reading the property.
    /// </summary>
    public interface IMinoLixCamera:IMinoLixPart
    {
        /// <summary>
        /// Texture of the controller.
        /// </summary>
        /// <value>
        /// The m now texture.
        /// </value>
        Texture m_NowTexture { get; }
        /// <summary>
        /// Starts the get camera data.
        /// </summary>
        /// <returns></returns>
        bool StartGetCameraData();
        /// <summary>
        /// Updates the player camera texture, no results returned, texture persistent storage, through the GetNowTexture (); 
        /// Obtain the the current frame sequence textures 
        /// </summary>
        void UpdateTexture();
        /// <summary>
        /// Gets the position of the camera.
        /// </summary>
        /// <returns></returns>
        Vector3 GetCameraPosition();
        /// <summary>
        /// Gets the camera euler angle.
        /// </summary>
        /// <returns></returns>
        Vector3 GetCameraEularAngle();
        /// <summary>
        /// Stops the get camera data.
        /// </summary>
        void StopGetCameraData();
    }
}
