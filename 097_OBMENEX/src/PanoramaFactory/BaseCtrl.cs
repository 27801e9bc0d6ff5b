/*
 * Base player controller. InitCtrl puts the "playeruiroot" prefab under this object. Depending on
 * the layout, it then either builds a 360 projectee (NORMAL) or uses the UIProjectee RawImage
 * (PLANE), and finally picks the image's material. PlayMedia stores the media info and, when a
 * pipe is set, reconnects it so the pipe receives the media type. The IPanoramaInfoPipe setters
 * here discard their values so that subclasses can override them.
 */
using UnityEngine.UI;
using UnityEngine;


namespace PanoramaFactory
{
    public class BaseCtrl : MonoBehaviour, IPanoramaInfoPipe
    {
        //for initPlayerUiRoot
        protected GameObject PlayerUIRoot;

        //for plane
        protected RawImage imageProjectee;
        //for 3d roam
        protected OBMENEX.CLProjecteeBase Projectee;

        //for KTV caption
        public CaptionRunner caption;

        public IPanoramaInfoPipe infoPipe;
        public bool initFinish = false;

        protected MediaInfo m_info;
        public virtual void PlayMedia(MediaInfo info)
        {
            m_info = info;
            if(infoPipe != null)
            {
                ConnectPipe(infoPipe);
            }
        }

        public void InitCtrl(MediaInfo info)
        {
            PlayerUIRoot = AssetBundleLoader.GetGameObjectByName("playeruiroot");
            if (PlayerUIRoot == null)
            {
                Debug.LogWarning("No PediaSearchPanel Asset");
                // Without the prefab nothing else is set up, including the material.
                return;
            }
            PlayerUIRoot.transform.parent = this.transform;
            PlayerUIRoot.transform.localPosition = Vector3.zero;

            // Layouts other than NORMAL and PLANE get only the UI root and no projectee.
            if(info.mediaLayoutType == MEDIA_LAYOUT_TYPE.NORMAL)
            {
                Projectee = new OBMENEX.CLProjectee_360Panorame();
                // The projectee starts with a black texture. Its left object, if one exists, is
                // then parented here at local zero.
                Projectee.Active(Texture2D.blackTexture);
                if(Projectee.m_left != null) {
                    Projectee.m_left.transform.parent = this.transform;
                    Projectee.m_left.transform.localPosition = Vector3.zero;
                }
            }
            else if(info.mediaLayoutType == MEDIA_LAYOUT_TYPE.PLANE)
            {
                imageProjectee = PlayerUIRoot.transform.FindChild("UIProjectee").GetComponent<RawImage>();
                imageProjectee.gameObject.SetActive(true);

                if(info.mediaType == MEDIA_TYPE.KTV)
                {
                    caption = imageProjectee.transform.FindChild("Caption").GetComponent<CaptionRunner>();
                }
            }

            SetUpShader(info);
        }

        private void SetUpShader(MediaInfo info)
        {
            // KTV is handled only with the PLANE layout, since it needs imageProjectee, which only
            // the PLANE branch assigns.
            if(info.mediaType == MEDIA_TYPE.KTV && info.mediaLayoutType == MEDIA_LAYOUT_TYPE.PLANE)
            {
                imageProjectee.material = imageProjectee.defaultMaterial;
                return;
            }

            if(info.mediaLayoutType == MEDIA_LAYOUT_TYPE.PLANE)
            {
                string shaderName = null;
                if (info.mediaType == MEDIA_TYPE.VIDEO)
                {
                    shaderName = "Custom/Unlit_SphereInside_RawImage";
                }

                // Non-video media get the RawImage's default material; for video, it is replaced
                // below with a new material from the named shader.
                imageProjectee.material = imageProjectee.defaultMaterial;

                if (shaderName != null)
                {
                    imageProjectee.material = new Material(Shader.Find(shaderName));
                }
            }

        }

        public virtual IPanoramaInfoPipe ConnectPipe(IPanoramaInfoPipe _out) 
        {
            this.infoPipe = _out;
            // With no info yet, only the pipe is stored. PlayMedia calls this again once info is
            // set, and that call pushes the type.
            if (m_info != null)
            {
                infoPipe.mediaType = (int)m_info.mediaType;
            }
            // This returns the controller itself, not _out.
            return this;
        }

        #region implement IPipe
        /// <summary>
        /// These are setters only, and each is empty.
        /// </summary>
        public virtual int State { set {; }  }
        public virtual float Precent { set {; } }
        public virtual int Volume { set {; } }
        public virtual int Track { set {; } }
        public virtual bool SoundSwitch { set {; } }
        public virtual long Length { set {; } }

        public string mediaName { set {; } }

        public int mediaType { set {; } }
        #endregion
    }
}
