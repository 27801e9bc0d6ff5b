/*
 * Runs the reading-glass window: a minimap of the book camera with a selection area that tracks
 * the zoom. OnEnter binds the minimap, slider, close button and rate text, adds a
 * GlassAreaSelector to the selection image and a GetMinimapPic to the book camera, and records the
 * starting positions. The slider drives OnSliAreaControll, which applies the zoom to the target
 * RectTransform, to the selector and, in picture mode, to GoMoveControll. SetPicture switches to
 * picture mode for an Image and relies on the parts bound in OnEnter. OnExit removes GetMinimapPic
 * and, in normal mode, restores the target.
 */
using EBookPlugin.Scripts.BookController;
using EBookPlugin.Scripts.ReadingGlass;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace EBookWindow.Scripts.ReadingGlass
{
    [UIResourceAttribute("EBook/ReadingGlass", "DlgReadingGlassWindow")]
    class DlgReadingGlassWindow:FrameworkBaseDlg
    {
        private RawImage mRIMinimap;
        private Slider mSliAreaControll;
        private Button mBtnCloseMinimap;

        //小窗口摄像机
        private Camera bookCamera;
        //选区
        private Image mIGAreaSelsect;
        //需要放大的图片
        private Image mImgBookPic;

        //自调整图片大小，图片中心保持不动
        private GetMinimapPic getMinimapPic;
        //选区随图片大小改变
        private GlassAreaSelector glassAreaSelector;
        //选区随图片移动
        private GoMoveControll goMoveControll;

        private RectTransform mRTFMinimap;  //imgMinimap

        /// <summary>
        /// These are the slider limits; SetSizeRate overwrites them for each picture.
        /// </summary>
        private float maxSize = 5;
        private float minSize = 1;


        private Text mTxtRate;

        //记录各模式默认的图片信息，重置需要
        private Vector3 startASPosition;
        private Vector3 startBCPositon;
        /// <summary>
        /// goRectTransform is the target being magnified. If a caller assigns it before OnEnter,
        /// OnEnter snapshots its position and scale into goPosition and goScale. SetPicture sets
        /// all three itself.
        /// </summary>
        public RectTransform goRectTransform;
        public Vector3 goPosition;
        public Vector3 goScale;

        //模式类型，
        public ReadingMode mode;

        //小窗口和地图的尺寸比例
        private float gotomapRate = 0f;
        public override void OnEnter()
        {
            base.OnEnter();
            FrameworkUIBind bind = new FrameworkUIBind(this.transform);

            var bookGuid = EBookController.GetInstance().Guid;

            if (goRectTransform)
            {
                // OnExit restores this snapshot in normal mode.
                goPosition = goRectTransform.position;
                goScale = goRectTransform.localScale;
            }

            mRIMinimap = bind.GetComponent<RawImage>("Minimap");
            mSliAreaControll = bind.GetComponent<Slider>("AreaControll");
            mBtnCloseMinimap = bind.GetComponent<Button>("CloseMinimap");
            bookCamera = EBookCamera.Instance.Get(CameraType.Book);
            mIGAreaSelsect = bind.GetComponent<Image>("AreaSelect");
            mRTFMinimap = bind.GetComponent<RectTransform>("MinimapPanel");
            mTxtRate = bind.GetComponent<Text>("RateText");

            if (mIGAreaSelsect)
            {
                // The selector sits on the selection image and is the object the slider handler
                // resizes and recenters.
                glassAreaSelector = mIGAreaSelsect.gameObject.AddComponent<GlassAreaSelector>();
            }

            // GetMinimapPic is added on every OnEnter and removed in OnExit, so reopening the window
            // does not stack another one on the camera.
            bookCamera = EBookCamera.Instance.Get(CameraType.Book);
            if (bookCamera)
            {
                getMinimapPic = bookCamera.gameObject.AddComponent<GetMinimapPic>();
            }
            
            // Both components receive the same minimap RawImage. This step needs the book camera
            // and the selection image found above.
            if (mRIMinimap)
            {
                //小窗口图片来自GetMiniampPic的脚本
                getMinimapPic.minimap = mRIMinimap;
                //非图片模式使用方式 此时的尺寸比例失效，无法使用自调整大小
                glassAreaSelector.minimap = mRIMinimap;
            }

            //地图模式则出现该脚本，使得地图可以移动
            if (goRectTransform)
            {
                glassAreaSelector.goRectTransform = goRectTransform;
            }

            //记录初始位置的坐标，便于模式变化的时候初始化地图的位置
            startASPosition = mIGAreaSelsect.transform.localPosition;
            // These are recorded after binding, so a reset returns the selection area to where the
            // prefab placed it.
            startBCPositon = bookCamera.transform.localPosition;

            if (mSliAreaControll)
            {
                mSliAreaControll.minValue = minSize;
                mSliAreaControll.maxValue = maxSize;
                mSliAreaControll.onValueChanged.AddListener(OnSliAreaControll);
            }

            if (mBtnCloseMinimap)
            {
                mBtnCloseMinimap.onClick.AddListener(OnBnCloseMinimap);
            }
        }
        //关闭功能
        public void OnBnCloseMinimap()
        {
            // Normal mode closes the window. Picture mode keeps it alive and only shifts the panel
            // by one screen width and height.
            if (mode == ReadingMode.normal)
            {
                FrameworkUIManager.GetInstance().CloseWnd<DlgReadingGlassWindow>();
            }
            else if(mode == ReadingMode.picture)
            {
                mRTFMinimap.localPosition += new Vector3(Screen.width, Screen.height, 0f);
            }
        }

        //滑动放大缩小功能
        public void OnSliAreaControll(float value)
        {
            float rate;

            //放大时，需要确保放大之后选择区域不越过图片范围
            if (value >= 1)
            {
                // LimitArea returns the offset that CenterControll then applies. Both run before
                // glassAreaSelector.size is updated at the end of this method.
                var translate = glassAreaSelector.LimitArea(value);    //限制边界
                glassAreaSelector.CenterControll(value, translate);//移动中心点
            }

            rate = value;
            // Example: a slider value of 2.5 shows "250%".
            mTxtRate.text = rate * 100 + "%";

            //移动图片  地图
            if (goMoveControll)
            {
                goMoveControll.size = rate;
            }

            if (goRectTransform)
            {
                // The target is scaled in x and y only; z stays 1.
                goRectTransform.localScale = new Vector3(rate, rate, 1);
            }
            //选区size变化
            if(rate >= 1)
            {
                // The selection scales inversely. At a zoom of 4 it drops to 0.25, so it outlines
                // a quarter of its original width and height.
                float inverse = 1 / rate;
                mIGAreaSelsect.rectTransform.localScale = new Vector3(inverse,inverse,1);
            }

            glassAreaSelector.size = rate;
        }

        //设置为图片模式
        public void SetPicture(Image picture, bool useSelfSlider = false, float minSize = 1, float maxSize = 5)
        {
            // The mode is set before the early returns below. If the panel has no width or the
            // rate is negative, the window is left in picture mode with nothing else changed.
            mode = ReadingMode.picture;

            if (mRTFMinimap)
            {
                var imgMinimapWidth = mRTFMinimap.rect.width;
                if (imgMinimapWidth <= 0)
                {
                    return;
                }
                // Example: an 800-wide picture over a 200-wide panel gives a rate of 4. A
                // 1200-tall picture then makes the panel 1200/4+50 = 350 tall, with its width
                // unchanged.
                gotomapRate = picture.rectTransform.rect.width / imgMinimapWidth;
                if (gotomapRate < 0)
                {
                    return;
                }
                //根据图片宽度调整小窗口的大小
                mRTFMinimap.sizeDelta = new Vector2(imgMinimapWidth, picture.rectTransform.rect.height / gotomapRate + 50);

                //理应不变色
                var img = mRTFMinimap.gameObject.GetComponent<Image>();
                if (img)
                {
                    img.color = new Color32(67, 67, 67, 255);
                }
            }

            //小窗口修改图片
            if (getMinimapPic)
            {
                getMinimapPic.Mode = mode;
                // In this mode the minimap is given the picture's texture directly.
                getMinimapPic.minimap.texture = picture.mainTexture;
            }

            //选区修改图片 自调整用
            if (glassAreaSelector)
            {
                glassAreaSelector.goToMapRate = gotomapRate;
                glassAreaSelector.goRectTransform = picture.rectTransform;
            }

            goRectTransform = picture.rectTransform;
            goPosition = goRectTransform.position;
            goScale = goRectTransform.localScale;

            //选区修改图片 移动用
            goMoveControll = picture.gameObject.GetComponent<GoMoveControll>();
            if (goMoveControll == null)
            {
                goMoveControll = picture.gameObject.AddComponent<GoMoveControll>();
            }

            goMoveControll.goToMapRate = gotomapRate;
            goMoveControll.minimap = mRIMinimap;
            goMoveControll.blueAreaRect = mIGAreaSelsect.rectTransform;
            goMoveControll.initPosition = mIGAreaSelsect.rectTransform.localPosition;

            //调整图片大小比例
            SetSizeRate(minSize, maxSize);

            //选区调整大小比例（控件来自书籍界面的滑动栏）
            SetSlider(!useSelfSlider);
        }

        //设置大小调整比例
        private void SetSizeRate(float minSize = 1, float maxSize = 5)
        {
            this.minSize = minSize;
            this.maxSize = maxSize;
            mSliAreaControll.minValue = minSize;
            mSliAreaControll.maxValue = maxSize;
        }

        //是否开启右侧的滑动栏
        private void SetSlider(bool isOn)
        {
            mSliAreaControll.gameObject.SetActive(isOn);
        }

        //模式退出时的一些初始化
        public override void OnExit()
        {
            base.OnExit();
            if (getMinimapPic)
            {
                Destroy(getMinimapPic);
            }

            // Only normal mode restores the target's unit scale and snapshotted position and
            // returns the selection area to its start. In picture mode the picture keeps its zoom
            // after the window closes.
            if (mode == ReadingMode.normal)
            {
                goRectTransform.localScale = Vector3.one;
                goRectTransform.position = goPosition;
                mIGAreaSelsect.transform.localPosition = startASPosition;
                // Unity's Slider clamps 0 to minValue. If that changes the value, the listener
                // runs OnSliAreaControll with the clamped value.
                mSliAreaControll.value = 0;
            }

        }
    }
}
