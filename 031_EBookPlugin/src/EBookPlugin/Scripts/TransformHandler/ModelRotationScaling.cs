/*
 * Turns touch and mouse input into rotation and scaling of the object this script sits on, and can
 * restore its starting transform. Each frame, Update picks one of three paths by touch count: two
 * fingers pinch-scale, one finger drags a rotation, and with no touches the scroll wheel scales
 * and the left mouse button drags a rotation. Scaling goes through the static
 * TransformCtrl.Instance, which a TransformCtrl assigns in its Awake. Rotation is tracked in
 * mLocalEulerAngleHint rather than read back from the transform, and SetLocalEulerAngles writes
 * both together.
 */
using UnityEngine;

namespace EBookPlugin.Scripts.TransformHandler
{
    /// <summary>
    /// 获取当前物体
    /// 获取Time.timeScale
    /// 实现旋转
    /// </summary>
    [RequireComponent(typeof (TransformCtrl))]
    public class ModelRotationScaling : MonoBehaviour
    {
        /// <summary>
        /// 缩放倍率
        /// </summary>
        private float mValueScrollWheel;

        /// <summary>
        /// 按地指针第一次触碰的2维点
        /// </summary>
        private Vector3 mStartPos;

        /// <summary>
        /// 刚刚滑动的2位点
        /// </summary>
        private Vector3 mNowPos;

        /// <summary>
        /// 模型上一次的欧拉角
        /// </summary>
        private Vector3 mNowRotation;

        /// <summary>
        /// 新的两个触碰点
        /// </summary>
        private Vector3 mTouchNewPos1;

        private Vector3 mTouchNewPos2;

        /// <summary>
        /// 上一帧的两个触碰点
        /// </summary>
        private Vector3 mTouchOldPos1;

        private Vector3 mTouchOldPos2;

        /// <summary>
        /// 旧的两个触碰点的距离
        /// </summary>
        private float mOldDistance;

        /// <summary>
        /// 新的两个触碰点的距离
        /// </summary>
        private float mNewDistance;

        /// <summary>
        /// 缩放最小值
        /// </summary>
        private Vector3 mMinSize = new Vector3(0.5f, 0.5f, 0.5f);

        /// <summary>
        /// 缩放最大值
        /// </summary>
        private Vector3 mMaxSize = new Vector3(20f, 20f, 20f);

        /// <summary>
        /// 缩放的步距
        /// </summary>
        private float mRatio = 200;

        /// <summary>
        /// 旋转的灵敏度
        /// </summary>
        private float mOffset = 5;

        private Vector3 mInitPosition;
        private Vector3 mInitRotation;
        private Vector3 mInitScale;
        /// <summary>
        /// Holds the last Euler angles this script applied. Drags start from this value instead of
        /// from angles read back out of the quaternion, so values above 360 or below 0 carry over
        /// unchanged.
        /// </summary>
        private Vector3 mLocalEulerAngleHint;

        // 0:没有手指 1：一根手指 2：两根手指
        private int mFingerCount = 0;

        /// <summary>
        /// Records the starting transform once, so Reset can restore it later.
        /// </summary>
        void Start()
        {
            mInitPosition = transform.localPosition;
            mInitRotation = transform.localEulerAngles;
            mInitScale = transform.localScale;

            mLocalEulerAngleHint = transform.localEulerAngles;
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.touchCount > 1)
            {
                //两根手指
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    // A newly landed finger resets the baseline, so the first Moved frame measures
                    // from where the fingers touched down and not from an earlier pinch.
                    mFingerCount = 2;
                    mTouchOldPos1 = Input.GetTouch(0).position;
                    mTouchOldPos2 = Input.GetTouch(1).position;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved && mFingerCount == 2)
                {
                    mTouchNewPos1 = Input.GetTouch(0).position;
                    mTouchNewPos2 = Input.GetTouch(1).position;

                    mOldDistance = Vector2.Distance(mTouchOldPos1, mTouchOldPos2);
                    mNewDistance = Vector2.Distance(mTouchNewPos1, mTouchNewPos2);

                    // The relative scale change for this frame. For example, fingers moving from
                    // 100 to 120 pixels apart give (120 - 100) / 200 = 0.1, and SetScale then
                    // multiplies the scale by 1.1.
                    float value = (mNewDistance - mOldDistance) / mRatio;
                    TransformCtrl.Instance.SetScale(transform, value, mMinSize, mMaxSize);

                    // Moving the baseline every frame makes the pinch incremental. Without it, the
                    // whole distance change since touch-down would be applied again on every
                    // frame.
                    mTouchOldPos1 = Input.GetTouch(0).position;
                    mTouchOldPos2 = Input.GetTouch(1).position;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Ended)
                {
                    // Either finger lifting ends the two-finger state.
                    mFingerCount = 0;
                }
            }
            else if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    mFingerCount = 1;
                    mStartPos = Input.GetTouch(0).position;
                    // Rotation during a drag is absolute relative to the start point, so the
                    // angles at touch-down are saved as the base.
                    mNowRotation = GetLocalEulerAngles();
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved && mFingerCount == 1)
                {
                    mNowPos = Input.GetTouch(0).position;
                    // This only runs after a Began has set mFingerCount to 1. A finger left over
                    // from a pinch therefore does not rotate the model until it is lifted and
                    // placed again.
                    SetRotation(mStartPos, mNowPos, mNowRotation);
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    mFingerCount = 0;
                }
            }
            else if (Input.touchCount < 1)
            {
                mFingerCount = 0;
                // The wheel delta is used directly as the relative scale change, so 0.1 enlarges
                // the model by 10% before the min and max clamp is applied.
                mValueScrollWheel = Input.GetAxis("Mouse ScrollWheel");

                if (mValueScrollWheel != 0)
                {
                    //缩放
                    TransformCtrl.Instance.SetScale(transform, mValueScrollWheel, mMinSize, mMaxSize);
                }

                // A mouse press records the drag origin and the base angles, the same way a
                // one-finger Began does.
                if (Input.GetMouseButtonDown(0))
                {
                    mStartPos = Input.mousePosition;
                    mNowRotation = GetLocalEulerAngles();
                }

                // While the button is held, rotation is recomputed from the press point every
                // frame instead of being accumulated.
                if (Input.GetMouseButton(0))
                {
                    mNowPos = Input.mousePosition;
                    SetRotation(mStartPos, mNowPos, mNowRotation);
                }
            }
        }

        /// <summary>
        /// Also sets the Euler hint here so the next drag starts from the reset angle.
        /// </summary>
        public void Reset()
        {
            transform.localPosition = mInitPosition;
            transform.localEulerAngles = mInitRotation;
            mLocalEulerAngleHint = mInitRotation;
            transform.localScale = mInitScale;
        }

        /// <summary>
        /// 获取距离次数设置Rotation
        /// </summary>
        void SetRotation(Vector3 beginPos, Vector3 endPos, Vector3 nowRotation)
        {
            // Does nothing when the pointer is exactly back at its start point, so a click without
            // movement leaves the current rotation unchanged.
            if (endPos != beginPos)
            {
                // Maps one pixel to one degree. Starting from base (10, 30, 0) and dragging from
                // (100, 200) to (150, 180) gives x = 200 - 180 + 10 = 30 and y = 100 - 150 + 30 =
                // -20.
                float x = (beginPos.y - endPos.y + nowRotation.x);
                float y = (beginPos.x - endPos.x + nowRotation.y);
                // Roll is always reset to 0 by any drag.
                SetLocalEulerAngles(new Vector3(x, y, 0));
            }
        }

        Vector3 GetLocalEulerAngles()
        {
            return mLocalEulerAngleHint;
        }

        void SetLocalEulerAngles(Vector3 angle)
        {
            mLocalEulerAngleHint = angle;
            // The hint and the transform are updated together, and the hint keeps the unnormalised
            // angles that the next drag will use as its base.
            transform.localRotation = Quaternion.Euler(mLocalEulerAngleHint);
        }
    }
}
