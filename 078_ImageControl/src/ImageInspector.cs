/*
 * Keeps a reference to an ImageControl passed in through Bind, which rejects null.
 */
using UnityEngine;

namespace ImageControl
{
    internal class ImageInspector : MonoBehaviour
    {
        private ImageControl _imageProxy;
        public void Bind(ImageControl imageProxy)
        {
            if (imageProxy == null) throw new System.ArgumentNullException("imageProxy");
            _imageProxy = imageProxy;
        }
    }
}
