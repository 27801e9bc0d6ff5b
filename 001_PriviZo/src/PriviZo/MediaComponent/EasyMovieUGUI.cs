/*
 * A RawImage subclass that can show a blurred copy of the texture it would draw, plus a plain
 * holder that copies video playback settings to and from an ItemDataVideo. While BlurEffect is on,
 * every read of mainTexture copies the base texture into a cached temporary RenderTexture, passes
 * that copy to the blur component and returns the copy in place of the original. Turning the flag
 * off, or destroying the component, hands the temporary texture back. MediaCtrlInfo holds no
 * reference to an item: its two methods copy the same eight fields, one in each direction.
 */
using PriviZo.Common;
using PriviZo.DataProvider.BaseData;
using ND.PPT.MediaPlayer;
using RenderHeads.Media.AVProVideo;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace PriviZo.MediaComponent
{
    #region 支持模糊特效的视频显示类
    public class EasyMovieUGUI : RawImage
    {
        #region 初始化脚本及状态

        private VBlurOptimized _blur = null;
        private bool _blurEffect = false;
        /// <summary>
        /// Temporary render texture owned by this component. It is reused while the source size
        /// stays the same and is returned with RenderTexture.ReleaseTemporary, which is how
        /// textures from GetTemporary are given back.
        /// </summary>
        private RenderTexture _source = null;
        public bool BlurEffect
        {
            get { return _blurEffect; }
            set
            {
                _blurEffect = value;
                // Marking the material dirty makes UGUI rebuild the graphic, so mainTexture is
                // read again and the blurred copy is picked up or dropped.
                SetMaterialDirty();
            }
        }
        #endregion
        #region 获取应用模糊特效后的纹理
        /// <summary>
        /// UGUI reads this getter whenever it needs the texture, so with BlurEffect on, the copy
        /// and the blur run on every read, not once.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                Texture tex = null;
                tex = base.mainTexture;
                ApplyBlurEffect(gameObject, ref tex);
                return tex;
            }
        }
        #endregion
        #region 添加模糊特效
        /// <summary>
        /// Replaces tex with the blurred temporary texture when blurring applies. Otherwise it
        /// leaves tex unchanged and releases any cached copy.
        /// </summary>
        private void ApplyBlurEffect(GameObject obj, ref Texture tex)
        {
            // 模糊脚本初始化
            if (_blur == null)
            {
                // The lookup repeats on each call until a component is found, so a blur component
                // already on the object is used rather than adding a second one.
                _blur = obj.GetComponent<VBlurOptimized>();
            }
            if (BlurEffect && tex != null)
            {
                // 若无模糊特效脚本，自动绑定模糊特效脚本         
                if (_blur == null)
                {
                    // The component is added only once blurring is actually requested. Its shader
                    // is found by name at runtime.
                    _blur = obj.AddComponent<VBlurOptimized>();
                    _blur.blurShader = Shader.Find("FastBlur");
                }
                // 若临时渲染纹理尺寸与源纹理不一致，则释放
                if (_source != null && (_source.width != tex.width || _source.height != tex.height))
                {
                    RenderTexture.ReleaseTemporary(_source);
                    _source = null;
                }
                if (_source == null)
                {
                    _source = RenderTexture.GetTemporary(tex.width, tex.height);
                }
                // 拷贝源纹理至临时渲染纹理并应用模糊特效
                Graphics.Blit(tex, _source);
                _blur.OnEffect(_source);
                tex = _source;
            }
            else
            {
                // When blurring is off or there is no texture, the temporary copy is returned at
                // once instead of being kept.
                ReleaseSource();
            }
        }

        private void ReleaseSource()
        {
            if (_source != null)
            {
                RenderTexture.ReleaseTemporary(_source);
                _source = null;
            }
        }

        protected override void OnDestroy()
        {
            // Releases the temporary texture before the base teardown, so it is not left allocated
            // once the graphic is gone.
            ReleaseSource();
            base.OnDestroy();
        }
    }
    #endregion
    #endregion

    #region 视频播放控制信息类
    /// <summary>
    /// PlayingMode is not part of either copy, so it keeps its own value through SaveDataToItem and
    /// SetDataFromItem.
    /// </summary>
    public class MediaCtrlInfo
    {
        #region 保存数据至实例数据
        /// <summary>
        /// 保存控制信息至视频实例数据
        /// </summary>
        /// <param name="item"></param>
        public void SaveDataToItem(ItemDataVideo item)
        {
            // A null item is ignored and nothing is written.
            if (item != null)
            {
                item.MediaMode = mediaMode;
                item.StartSetting = StartSetting;
                item.IsSwitchEffect = IsSwitchEffect;
                item.bCtrlsHide = bCtrlsHide;
                item.bLoop = bLoop;
                item.FullScreenMode = FullScreenMode;
                item.bRewindAfterEnding = bRewindAfterEnding;
                item.volumn = volumn;
            }
        }
        #endregion
    
        #region 播放模式
        /// <summary>
        /// The reverse of SaveDataToItem over the same eight fields. It reads item directly, so
        /// item must not be null.
        /// </summary>
        public void SetDataFromItem(ItemDataVideo item)
        {
            StartSetting = item.StartSetting;
            mediaMode = item.MediaMode;
            FullScreenMode = item.FullScreenMode;
            bLoop = item.bLoop;
            IsSwitchEffect = item.IsSwitchEffect;
            bCtrlsHide = item.bCtrlsHide;
            bRewindAfterEnding = item.bRewindAfterEnding;
            volumn = item.volumn;
        }
        /// <summary>
        /// 播放模式
        /// </summary>
        public MEDIA_MODE mediaMode = MEDIA_MODE.STOP_FIRSTFRAME;
        #endregion

        #region 播放位置
        /// <summary>
        /// 播放位置
        /// </summary>
        public PLAYING_MODE PlayingMode = PLAYING_MODE.IN_GAME;
        #endregion

        #region 播放设置
        /// <summary>
        /// 播放设置
        /// </summary>
        public PLAYING_SETTING StartSetting = PLAYING_SETTING.CLICK_TO_PLAY;

        /// <summary>
        /// 隐藏控制面板
        /// </summary>
        public bool bCtrlsHide = false;

        /// <summary>
        /// 设置循环
        /// </summary>
        public bool bLoop = false;

        /// <summary>
        /// 切换特效
        /// </summary>
        public bool IsSwitchEffect = true;

        /// <summary>
        /// 全屏模式
        /// </summary>
        public int FullScreenMode = 1;

        /// <summary>
        /// 播放结束后自动回退
        /// </summary>
        public bool bRewindAfterEnding = true;

        /// <summary>
        /// 音量
        /// </summary>
        public float volumn = 5f;
        #endregion
    }
    #endregion
}
