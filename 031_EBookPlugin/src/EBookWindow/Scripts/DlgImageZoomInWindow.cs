/*
 * A full-screen image viewer that shows one picture and lets the user zoom, pan or dismiss it.
 * OnEnter binds the child widgets and the main canvas, so it must run before any SetSprite call.
 * SetSprite(string) fetches and loads a texture by guid, SetSprite(Texture2D) wraps it in a
 * Sprite, and SetSprite(Sprite) sizes the image and hides the loading view. After that, Update
 * handles pinch zoom and mouse-wheel zoom, while on mobile the drag handlers either pan a tall
 * image or shrink and fade a short one as a swipe-down to close. Taps are counted over half a
 * second to tell a close from a zoom toggle, and mIsTweening blocks all input while an animation
 * runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using System;
using DG.Tweening;
using utils;
using UniRx;
using GarreLor;
using EBookPlugin.Scripts.Language;

namespace EBookWindow.Scripts
{
    [UIResource("EBook/ClickHandle/ClickHandlePrefabs/DlgImageZoomInWindow")]
    public class DlgImageZoomInWindow : FrameworkBaseDlg, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// Bound to the same "TargetImage" child as targetImage; every scale and position change is
        /// applied to this object's transform.
        /// </summary>
        private GameObject targetObj;
        private Image targetImage;

        private Button closeButton;

        /// <summary>
        /// Taken from the object tagged MainCanvas and stays null if it is not found; it serves as
        /// the fit bounds on mobile and the space for screen-to-local conversions.
        /// </summary>
        private RectTransform mCanvasRectTransform;                                     //窗口RectTransform
        /// <summary>
        /// Gates Update, so no zoom input is read until a sprite has been assigned.
        /// </summary>
        private bool isTextureLoaded = false;
        //缩放参数
        private float mRatio = 200;                                                     //缩放比率
        private Vector2 originSize = Vector2.zero;                                      //原始图片尺寸
        /// <summary>
        /// The fitted size at scale 1, used by the drag handlers to choose between pan and dismiss
        /// and to set the close distance.
        /// </summary>
        private Vector2 adaptSize = Vector2.zero;                                       //适配后图片尺寸
        /// <summary>
        /// Only the x components of these limits are compared, but the whole vector is assigned
        /// when clamping.
        /// </summary>
        private Vector3 mMinSize = new Vector3(0.5f, 0.5f, 0.5f);                       //最小缩放尺寸
        private Vector3 mMaxSize = new Vector3(5f, 5f, 5f);                             //最大缩放尺寸
        private Vector3 mAndroidMaxSize = new Vector3(2f, 2f, 2f);                      //最大缩放尺寸
        private Vector3 mTouchNewPos1;          //第0个触控点对应的触控面板坐标
        private Vector3 mTouchNewPos2;          //第1个触控点对应的触控面板坐标
        private Vector3 mTouchOldPos1;          //上一帧第0个触控点对应的触控面板坐标
        private Vector3 mTouchOldPos2;          //上一帧点1对应的触控面板坐标
        private float mOldDistance;             //上一帧两个触控点之间的距离
        private float mNewDistance;             //当前帧两个触控点之间的距离
        /// <summary>
        /// Set to 2 when a second finger lands and back to 0 when a finger lifts or no touches
        /// remain.
        /// </summary>
        private int mFingerCount;               //手指触点数
        private float mValueScrollWheel;        //鼠标滚轮的数值
        //Android拖动相关参数
        private Vector3 mDragMinSize = new Vector3(0.1f, 0.1f, 0.1f);                   //最小拖动尺寸
        //动画相关参数
        private float mTweenDuration = 0.3f;                //动画时间
        //loading
        private GameObject mLoading;
        private GameObject mProgress;
        private Text mText;
        //移动
        private Vector2 mDragOffset = new Vector2();
        /// <summary>
        /// Set while CurrentSetScaleTween or TweenBack runs and cleared when it completes; Update,
        /// the drag handlers and the click handler all do nothing while it is true.
        /// </summary>
        private bool mIsTweening = false;
        /// <summary>
        /// True from OnBeginDrag to OnEndDrag, so the click that ends a drag is ignored.
        /// </summary>
        private bool mIsDragging = false;
        /// <summary>
        /// Set when a second finger lands, so neither the tap nor the single-finger release that
        /// ends a pinch counts as a click.
        /// </summary>
        private bool mIsDoubleFingerZoomOut = false;
        private int mClickCount = 0;
        /// <summary>
        /// Drag mode for an image shorter than the canvas: the drag shrinks and fades the image and
        /// can close the window.
        /// </summary>
        private bool mIsZoomIn = false;
        /// <summary>
        /// Pan mode for an image taller than the canvas; while it is set, Update ignores pinch
        /// input.
        /// </summary>
        private bool mIsDragMove = false;

        public override void OnEnter()
        {
            base.OnEnter();
            // Children are looked up by name; any that are missing stay null and are checked
            // before use.
            FrameworkUIBind bind = new FrameworkUIBind(transform);
            targetImage = bind.GetComponent<Image>("TargetImage");
            closeButton = bind.GetComponent<Button>("CloseButton");
            mLoading = bind.GetGameObject("Loading");
            mProgress = bind.GetGameObject("Progress");

            targetObj = bind.GetGameObject("TargetImage");

            if(mLoading)
            {
                mText = mLoading.GetComponentInChildren<Text>();
            }

            if (closeButton != null)
            {
                closeButton.onClick.AddListener(CloseButtonClick);
            }
            GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas");
            if (mainCanvas && mainCanvas.GetComponent<RectTransform>())
            {
                mCanvasRectTransform = mainCanvas.GetComponent<RectTransform>();
            }   
        }

        private void SetLoadingActive(bool value)
        {
            if(mLoading)
            {
                mLoading.SetActive(value);
            }
        }

        /// <summary>
        /// Looks up the localized message for key; the current text is left unchanged if the key,
        /// the Text component or the message is empty.
        /// </summary>
        private void SetText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            if (mText == null)
            {
                return;
            }

            string msg = EBookLanguageManager.GetInstance().Get(key);
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            mText.text = msg;
        }

        private void SetProgressActive(bool value)
        {
            if (mProgress)
            {
                mProgress.SetActive(value);
            }
        }

        /// <summary>
        /// Two asynchronous steps: GetAssetFile fetches the asset, then LoadRes loads it as a
        /// texture that is passed to SetSprite(Texture2D). A fetch error is logged, but loading is
        /// still attempted.
        /// </summary>
        public void SetSprite(string spriteGuid)
        {
            if (targetImage == null || string.IsNullOrEmpty(spriteGuid))
            {
                return;
            }
            GarreLor.ResFactory.Instance.GetAssetFile(spriteGuid, delegate (DownloadData getResult)
            {
                if (!string.IsNullOrEmpty(getResult.Error))
                {
                    Debug.LogError("GetAssetFile Error" + getResult.Error);
                }
                GarreLor.ResFactory.Instance.LoadRes(LoaderResType.LOAD_SPRITE, spriteGuid, delegate (ResLoaderData loadResult)
                {
                    if (string.IsNullOrEmpty(loadResult.errorMsg))
                    {
                        if (loadResult.Get() != null)
                        {
                            var res = loadResult.Get() as Texture2D;
                            isTextureLoaded = true;
                            SetSprite(res);
                        }
                        else
                        {
                            // On failure the loading view stays visible, showing the fail message
                            // with its progress part hidden.
                            SetText("BookPanel_LoadFail");
                            SetProgressActive(false);
                            Debug.LogError(loadResult.errorMsg);
                        }

                    }
                    else
                    {
                        SetText("BookPanel_LoadFail");
                        SetProgressActive(false);
                        Debug.LogError(loadResult.errorMsg);
                    }

                }, null, false, "");
            }, null, false, "");
        }
        //设置图片
        public void SetSprite(Sprite sprite)
        {
            if (sprite != null && targetImage != null)
            {
                targetImage.sprite = sprite;
                originSize = new Vector2(sprite.texture.width, sprite.texture.height);
                isTextureLoaded = true;
                float size = CalculateFitSize(sprite.texture);
                if (size != 1)
                {
                    targetImage.rectTransform.sizeDelta = originSize * size;
                }
                else
                {
                    targetImage.rectTransform.sizeDelta = originSize;
                }
                adaptSize = targetImage.rectTransform.sizeDelta;
                targetImage.gameObject.SetActive(true);
                SetLoadingActive(false);
            }
        }
        //设置图片
        public void SetSprite(Texture2D texture2D)
        {
            if (texture2D != null && targetImage != null)
            {
                // Covers the whole texture, with the pivot at its centre.
                Sprite sprite = Sprite.Create(
                texture2D,
                new Rect(0, 0, texture2D.width, texture2D.height),
                new Vector2(0.5f, 0.5f));
                if (sprite != null)
                {
                    SetSprite(sprite);
                }
            }
        }

        /// <summary>
        /// Returns the factor that fits the texture on screen. On mobile, the smaller of canvas
        /// width over texture width and canvas height over texture height is used, so small images
        /// are enlarged as well; it returns 1 if the texture or canvas is unusable. On desktop it
        /// only shrinks: a 3840x1080 texture on a 1920x1080 screen gives 0.5, and a texture within
        /// the screen gives 1.
        /// </summary>
        private float CalculateFitSize(Texture2D texture2D)
        {
            float size = 1;
            if (EBookUtils.isMobile)
            {
                if (texture2D == null || texture2D.width == 0 || texture2D.height == 0)
                {
                    return size;
                }
                if (mCanvasRectTransform)
                {
                    float width = mCanvasRectTransform.rect.width;
                    float height = mCanvasRectTransform.rect.height;
                    float widthSize = width * 1f / (texture2D.width * 1f);
                    float heightSize = height * 1f / (texture2D.height * 1f);
                    if (widthSize < heightSize)
                    {
                        return widthSize;
                    }
                    else
                    {
                        return heightSize;
                    }
                }
            }
            else
            {
                if (texture2D.width > Screen.width && texture2D.width > 0)
                {
                    size = Screen.width * 1f / (texture2D.width * 1f);
                }
                // The height factor replaces the width factor only if it is smaller, so both
                // dimensions fit.
                if (texture2D.height > Screen.height && texture2D.height > 0)
                {
                    float heightSize = Screen.height * 1f / (texture2D.height * 1f);
                    if (heightSize < size)
                    {
                        size = heightSize;
                    }
                }
            }

            return size;
        }


        public override void Update()
        {
            base.Update();
            if (!isTextureLoaded)
            {
                return;
            }
            if (mIsTweening)
            {
                return;
            }
            // Two or more touches are a pinch, unless a one-finger pan already started.
            if (Input.touchCount > 1)
            {
                if (mIsDragMove)
                {
                    return;
                }
                // Whenever a finger lands, the pair of positions is stored as the baseline for the
                // next distance comparison.
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)//当有两点触摸屏幕时执行   
                {
                    mFingerCount = 2;
                    mTouchOldPos1 = Input.GetTouch(0).position;
                    mTouchOldPos2 = Input.GetTouch(1).position;
                    mIsDoubleFingerZoomOut = true;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved && mFingerCount == 2) //当两点同时触碰屏幕并移动时      
                {
                    mTouchNewPos1 = Input.GetTouch(0).position;
                    mTouchNewPos2 = Input.GetTouch(1).position;
                    mOldDistance = Vector2.Distance(mTouchOldPos1, mTouchOldPos2);//计算出上一次两触摸点间的距离  
                    mNewDistance = Vector2.Distance(mTouchNewPos1, mTouchNewPos2);//计算出当前两触摸点间的距离  

                    // For example, a distance going from 300 to 340 gives 40 / 200 = 0.2, and
                    // SetScale multiplies the scale by 1.2.
                    float scale = (mNewDistance - mOldDistance) / mRatio;//计算出当前两点距离与移动之前的两点距离之间的差，以此当做物体缩放比例  
                    //放大
                    SetScale(targetObj.transform, scale, mMinSize, mMaxSize);
                    // Old positions are stored only when a step was applied, so movement too
                    // small for one rounded step builds up and the steps compound.
                    if (Math.Round(scale, 1) != 0)
                    {
                        mTouchOldPos1 = Input.GetTouch(0).position;//更新坐标  
                        mTouchOldPos2 = Input.GetTouch(1).position;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    mFingerCount = 0;
                    if (mIsDoubleFingerZoomOut)
                    {
                        mIsDoubleFingerZoomOut = false;
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Ended)
                    {
                        if (mIsDoubleFingerZoomOut)
                        {
                            mIsDoubleFingerZoomOut = false;
                        }
                    }
                }
            }
            else
            {
                // When the last finger of a pinch lifts, that frame only clears the pinch flag.
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        if (mIsDoubleFingerZoomOut)
                        {
                            mIsDoubleFingerZoomOut = false;
                            return;
                        }
                    }
                }
                if (Input.touchCount < 1)
                {
                    mFingerCount = 0;
                    // With no touches, the wheel axis drives zoom; SetScale rounds it to one
                    // decimal, so a wheel value of 0.1 multiplies the scale by 1.1 and values
                    // under 0.05 do nothing.
                    mValueScrollWheel = Input.GetAxis("Mouse ScrollWheel");
                    if (mValueScrollWheel != 0)
                    {
                        SetScale(targetObj.transform, mValueScrollWheel, mMinSize, mMaxSize);
                    }
                }
            }
        }

        //是否是多指缩放
        private bool IsMultiTouch()
        {
            //1、双指触控时（启动双指拖动与缩放功能）
            if (Input.touchCount >= 2)
            {
                return true;
            }
            return false;
        }

        // 关闭按钮点击
        private void CloseButtonClick()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgImageZoomInWindow>();
        }

        //是否是原始的缩放大小
        private bool IsOriginScale()
        {
            // Compares only the x scale, with a tolerance of 0.05 around 1.
            float b = 0.05f;
            if (targetObj && Math.Abs(targetObj.transform.localScale.x - 1) < b)
            {
                return true;
            }
            return false;
        }

        //改变拖拽时的图片透明度（透明度的范围为0~1，若调出该范围则取0或1即可）  
        private void SetImageAlpha(Image target, float a)
        {
            if (target == null)
            {
                return;
            }

            if (a < 0)
            {
                a = 0;
            }
            else if (a > 1)
            {
                a = 1;
            }

            var color = target.color; //获取当前图片颜色  
            color = new Color(color.r, color.g, color.b, a);
            target.color = color;//重新设置图片透明度  
        }

        //通用缩放Transform
        public void SetScale(Transform target, float value, Vector3 minScale, Vector3 maxScale)
        {
            if (target == null)
            {
                return;
            }

            value = (float) Math.Round(value, 1);
            //缩放
            target.localScale *= (1 + value);
            Vector3 scale = target.localScale;
            if (scale.x < minScale.x)
            {
                target.localScale = minScale;
            }
            else if (scale.x > maxScale.x)
            {
                target.localScale = maxScale;
            }
        }

        //通用缩放Transform
        public void CurrentSetScale(Transform target, float value, Vector3 minScale, Vector3 maxScale)
        {
            if (target == null)
            {
                return;
            }
            value = (float)Math.Round(value, 2);
            if (value < minScale.x)
            {
                value = minScale.x;
            }
            else if (value > maxScale.x)
            {
                value = maxScale.x;
            }
            target.localScale = new Vector3(value, value, value);
        }

        /// <summary>
        /// Same clamping as CurrentSetScale, but the scale is animated over mTweenDuration, and
        /// input is blocked until it finishes.
        /// </summary>
        public void CurrentSetScaleTween(Transform target, float value, Vector3 minScale, Vector3 maxScale)
        {

            if (target == null)
            {
                return;
            }
            value = (float)Math.Round(value, 2);
            if (value < minScale.x)
            {
                value = minScale.x;
            }
            else if (value > maxScale.x)
            {
                value = maxScale.x;
            }
            mIsTweening = true;
            target.DOScale(new Vector3(value, value, value), mTweenDuration).OnComplete(() =>
            {
                mIsTweening = false;
            });
        }

        //将拖动的图片位置归0
        public void ResetLocalPosition()
        {
            if (targetObj == null)
            {
                return;
            }
            targetObj.transform.localPosition = Vector3.zero;
        }

        //缩放恢复原始状态
        public void TweenBack()
        {
            if (targetObj == null)
            {
                return;
            }

            if (mIsTweening == true)
            {
                return;
            }
            mIsTweening = true;
            Transform traObj = targetObj.transform;

            Sequence seq = DOTween.Sequence();
            seq.Append(targetObj.transform.DOLocalMove(Vector3.zero, mTweenDuration));
            seq.Insert(0, traObj.DOScale(new Vector3(1, 1, 1), mTweenDuration));
            Image image = GetComponent<Image>();
            Color color = image.color;
            seq.Insert(0, image.DOColor(new Color(color.r, color.g, color.b, 1), mTweenDuration));
            seq.InsertCallback(mTweenDuration, () =>
            {
                mIsTweening = false;
            });
        }

        /// <summary>
        /// Converts the screen point into canvas-local space and stores the image's offset from it;
        /// if the conversion fails, the previous offset is kept.
        /// </summary>
        private void ResetDragOffset(Vector2 mouseDown, Camera cam)
        {
            //参数1：画布 参数2：屏幕坐标点 参数3：摄像机  参数4：返回值 屏幕点坐标转本地坐标点
            Vector2 movePos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform, mouseDown, cam, out movePos))
            {
                mDragOffset = targetObj.GetComponent<RectTransform>().anchoredPosition - movePos;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
         
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            
        }

        /// <summary>
        /// The drag flag is set before the tween check, so a click ending this drag is suppressed
        /// even during an animation.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            mIsDragging = true;
            if (mIsTweening)
            {
                return;
            }
            if (EBookUtils.isMobile == true)
            {
                if (IsMultiTouch())
                {
                    return;
                }
                // Compares the scaled image height with the canvas. For example, 540 at scale 1 on
                // a 1920 canvas gives dismiss mode, while at scale 4 (2160) it gives pan mode.
                if (adaptSize.y * targetImage.rectTransform.localScale.y < mCanvasRectTransform.rect.height)//是否需要拖动
                {
                    mIsZoomIn = true;
                    mTouchOldPos1 = eventData.position;
                    ResetDragOffset(eventData.position, eventData.enterEventCamera);
                }
                else
                {
                    mIsDragMove = true;
                    mTouchOldPos1 = eventData.position;
                    ResetDragOffset(eventData.position, eventData.enterEventCamera);
                }
            }
        }



        public void OnEndDrag(PointerEventData eventData)
        {
            mIsDragging = false;
            if (mIsTweening)
            {
                return;
            }

            if (EBookUtils.isMobile == true)
            {
                // If several fingers are down when the drag ends, a dismiss drag is reverted
                // instead of closing, and pan mode is cleared.
                if (IsMultiTouch())
                {
                    if (mIsZoomIn)
                    {
                        mIsZoomIn = false;
                        TweenBack();
                    }
                    mIsDragMove = false;
                    mDragOffset = Vector3.zero;
                    return;
                }
                if (mIsZoomIn)
                {
                    mIsZoomIn = false;
                    mDragOffset = Vector3.zero;
                    Vector2 pos = eventData.position;
                    // Screen y grows upward, so a positive delta means the finger moved down. With
                    // adaptSize.y of 540, a drop of more than 270 closes the window and a smaller
                    // one animates back.
                    float delta = mTouchOldPos1.y - pos.y;
                    if (delta > adaptSize.y / 2)
                    {
                        CloseButtonClick();
                    }
                    else
                    {
                        TweenBack();
                    }
                }
                else if (mIsDragMove == true)
                {
                    mIsDragMove = false;
                    mDragOffset = Vector3.zero;
                }

            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (mIsTweening)
            {
                return;
            }
            if (EBookUtils.isMobile == true)
            {
                if (mIsZoomIn == true)
                {
                    if (IsMultiTouch())
                    {
                        return;
                    }
                    // Pointer positions outside the screen are ignored, and the image keeps its
                    // last position.
                    if (eventData.position.x < 0 || eventData.position.x > Screen.width)
                    {
                        return;
                    }
                    if (eventData.position.y < 0 || eventData.position.y > Screen.height)
                    {
                        return;
                    }
                    mTouchNewPos1 = eventData.position;
                    // Only downward movement past the start point shrinks the image. Moving back
                    // above it leaves the last scale and alpha as they were.
                    float ch = mTouchNewPos1.y - mTouchOldPos1.y;
                    //缩小
                    if (ch < 0)
                    {
                        // Scaled by screen width. For example, dragging 270 down on a 1080 wide
                        // screen gives -0.25, so the image scale becomes 0.75 (clamped between 0.1
                        // and 2) and the backdrop alpha becomes 0.75.
                        float scale = ch / Screen.width;
                        CurrentSetScale(targetObj.transform, 1 + scale, mDragMinSize, mAndroidMaxSize);
                        SetImageAlpha(GetComponent<Image>(), (1 + scale));
                    }
                    Vector2 pos = eventData.position;
                    //参数1：画布 参数2：屏幕坐标点 参数3：摄像机  参数4：返回值 屏幕点坐标转本地坐标点
                    Vector2 movePos;
                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform,
                    pos, eventData.enterEventCamera, out movePos))
                    {
                        targetObj.GetComponent<RectTransform>().anchoredPosition = mDragOffset + movePos;
                        //设置保持手指与标记点的相对位置不变
                        ResetDragOffset(eventData.position, eventData.enterEventCamera);
                    }
                }
                else if (mIsDragMove == true)
                {
                    if (IsMultiTouch())
                    {
                        return;
                    }
                    if (eventData.position.x < 0 || eventData.position.x > Screen.width)
                    {
                        return;
                    }
                    if (eventData.position.y < 0 || eventData.position.y > Screen.height)
                    {
                        return;
                    }
                    Vector2 pos = eventData.position;
                    //参数1：画布 参数2：屏幕坐标点 参数3：摄像机  参数4：返回值 屏幕点坐标转本地坐标点
                    Vector2 movePos;
                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvasRectTransform,
                    pos, eventData.enterEventCamera, out movePos))
                    {
                        // In pan mode the image only follows the finger; scale and alpha are not
                        // changed.
                        targetObj.GetComponent<RectTransform>().anchoredPosition = mDragOffset + movePos;
                    }
                }

            }
        }


        // 点击
        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored during animations, drags and pinches, and on non-mobile platforms
            // they do nothing.
            if (mIsTweening)
            {
                return;
            }
            if (mIsDragging)
            {
                return;
            }
            if (mIsDoubleFingerZoomOut)
            {
                return;
            }
            if (EBookUtils.isMobile == true)
            {
                if (IsMultiTouch())//是否是多手指操作
                {
                    return;
                }

                // The first tap starts a 0.5 second timer and each tap increments the counter.
                // When the timer fires, one tap closes the window; two taps reset a zoomed image,
                // or else zoom it to mAndroidMaxSize.x; three or more taps do nothing. The counter
                // is reset either way.
                if (this.mClickCount == 0)
                {
                    System.TimeSpan interval = TimeSpan.FromSeconds(0.5f);
                    Observable.Timer(interval).
                    Subscribe(_ =>
                    {
                        if (mClickCount == 1)
                        {
                            //close
                            CloseButtonClick();
                        }
                        else if (mClickCount == 2)
                        {
                            if (!IsOriginScale())
                            {
                                TweenBack();
                            }
                            else
                            {
                                ResetLocalPosition();
                                CurrentSetScaleTween(targetObj.transform, mAndroidMaxSize.x, mMinSize, mAndroidMaxSize);
                            }
                        }
                        mClickCount = 0;
                    });
                }
                mClickCount++;
            }
        }
    }

}
