using UnityEngine;

namespace OBMENEX
{
    public class PrejecteeSpDeviceCgSetting : MonoBehaviour
    {
        public Camera left;
        public Camera right;

        int orgLeftCullMask;
        int orgRightCullMask;

        // Use this for initialization
        void Start()
        {
            orgLeftCullMask = left.cullingMask;
            orgRightCullMask = right.cullingMask;
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnSeportDeviceCg(DEVICE_TYPE type)
        {
            // Masks match their saved values only before the change, so splitting happens once and
            // is not applied again.
            if (orgLeftCullMask == left.cullingMask && orgRightCullMask == right.cullingMask)
            {
                if (type == DEVICE_TYPE.VR_STAND_SCREEN)
                {
                    //set the left camera read the left view, ignore right view.
                    int bitFlag = 1;
                    // Removes the RightView layer from the left camera; if the layer does not
                    // exist NameToLayer returns -1, and the shift then uses only the low five bits
                    // of -1, which is 31.
                    left.cullingMask &= ~(bitFlag << LayerMask.NameToLayer("RightView"));

                    //set the right camera read the right view, ignore left view.
                    bitFlag = 1;
                    right.cullingMask &= ~(bitFlag << LayerMask.NameToLayer("LeftView"));
                }
            }
            else
            {
                // Masks are restored only when the type is the enum's default value.
                if (type == default(DEVICE_TYPE))
                {
                    left.cullingMask = orgLeftCullMask;
                    right.cullingMask = orgRightCullMask;
                }
            }
        }
    }
}
