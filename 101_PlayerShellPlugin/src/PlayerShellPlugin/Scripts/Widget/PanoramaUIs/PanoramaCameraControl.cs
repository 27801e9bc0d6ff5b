/*
 * Rotates a panorama camera from touch swipes. OnEnable and OnDisable add and remove OnDrag on
 * EasyTouch.On_Swipe. OnDrag and GestureRoation both turn the Transform given to Init by 0.2
 * degrees per unit of movement, keeping pitch within ±90, and OnDrag also zeroes roll. Nothing
 * turns until Init has supplied the transform, which Init also moves to the world origin.
 */
using PlayerShellCommon;
using PlayerShellCommon.EasyTouchBundle;
using PlayerShellCommon.OperateControl;
using UnityEngine;


namespace PlayerShellPlugin.Scripts.Widget.PanoramaUIs
{
    public class PanoramaCameraControl: MonoBehaviour,IOperateControlCamera
    {
        private Transform cameraTrans = null;
        
        public void Init(Transform camera)
        {
            cameraTrans = camera;
            cameraTrans.position = Vector3.zero;
        }

        private void OnEnable()
        {
            EasyTouch.On_Swipe += OnDrag;
        }

        private void OnDisable()
        {
            EasyTouch.On_Swipe -= OnDrag;
        }

// Update is called once per frame
private void Update()
        {
        }

//全景手势拖动相机
void OnDrag(Gesture gesture)
        {
            if (cameraTrans == null)
            {
                return;
            }

            Vector3 result;
            // Vertical movement tilts pitch and horizontal movement turns yaw the other way; a
            // delta of (10, 5) adds (1, -2, 0) degrees.
            Vector3 rota = cameraTrans.rotation.eulerAngles + new Vector3(gesture.deltaPosition.y, -gesture.deltaPosition.x, 0) * 0.2f;
            // Unity reports pitch in 0..360, so a camera looking up has x near 360; subtracting
            // 360 there turns 350 into -10 before the clamp, while a level or downward camera
            // keeps 0..90.
            if(cameraTrans.forward.y>0)
            {
                result = new Vector3(Mathf.Clamp(rota.x-360, -90, 90), rota.y, 0);
            }
            else
            {
                result = new Vector3(Mathf.Clamp(rota.x, -90, 90), rota.y, 0);
            }
            cameraTrans.eulerAngles = result;
        }

        //全景手势拖动相机(无二指滑动)
        public void GestureRoation(Vector3 rot)
        {
            if (cameraTrans == null)
            {
                return;
            }

            // Like OnDrag, pitch is clamped to ±90 after mapping x above 180 to negative degrees.
            Vector3 rota = cameraTrans.eulerAngles + new Vector3(rot.y, rot.x*-1, 0)*0.2f;
            float pitch = rota.x > 180 ? rota.x - 360 : rota.x;
            cameraTrans.eulerAngles = new Vector3(Mathf.Clamp(pitch, -90, 90), rota.y, rota.z);
        }


        //全景拖动相机
        public void Roation(Vector3 rot){}

        public void GesturePinch(Vector3 pinch){}
    }

}
