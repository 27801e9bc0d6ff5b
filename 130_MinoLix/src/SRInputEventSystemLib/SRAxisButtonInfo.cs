using SRInputDeviceLib;
using UnityEngine;

namespace SRInputEventSystemLib
{
    /// <summary>
    /// A named axis driven by two keys, as the engine's key axes are: rawValue is -1 (negative key held), 1
    /// (positive key) or 0; value moves toward rawValue by sensitivity per second and back toward 0 by gravity
    /// per second when no key is held, reads 0 inside the dead zone, and with snap jumps to 0 first when the
    /// direction reverses.
    /// </summary>
    internal class SRAxisButtonInfo
    {
        public string axisName;
        public VLKeyCode NegativeButton;
        public VLKeyCode PositiveButton;
        public float gravity;
        public float dead;
        public float sensitivity;
        public bool snap;
        public float value;
        public float rawValue;

        public SRAxisButtonInfo(string axisName, VLKeyCode negativeButton, VLKeyCode positiveButton, float gravity, float dead, float sensitivity, bool snap)
        {
            this.axisName = axisName;
            NegativeButton = negativeButton;
            PositiveButton = positiveButton;
            this.gravity = gravity;
            this.dead = dead;
            this.sensitivity = sensitivity;
            this.snap = snap;
        }

        public void Update()
        {
            float target = 0f;
            if (SRVLInputManager.GetKey(NegativeButton, -1))
                target -= 1f;
            if (SRVLInputManager.GetKey(PositiveButton, -1))
                target += 1f;
            rawValue = target;
            float dt = Time.deltaTime;
            if (snap && target != 0f && Mathf.Sign(target) != Mathf.Sign(value) && value != 0f)
                value = 0f;
            value = target != 0f ? Mathf.MoveTowards(value, target, sensitivity * dt) : Mathf.MoveTowards(value, 0f, gravity * dt);
            if (Mathf.Abs(value) < dead)
                value = 0f;
        }
    }
}
