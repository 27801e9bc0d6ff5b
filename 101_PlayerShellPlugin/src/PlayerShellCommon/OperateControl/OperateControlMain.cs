/*
 * Routes each host operation to one of three controls set through InitControlMain. Rotation and
 * pinch operations parse their text into a Vector3 for the target or the camera. Volume, play
 * state and progress parse it as one number for the media control. Operations whose control is
 * null, and types not in the switch, are dropped silently.
 */
using System;
using System.Globalization;
using PlayerShellCommon.Data;
using UnityEngine;

namespace PlayerShellCommon.OperateControl
{
    /// <summary>
    /// Hands the host's operations (OperaType, with their data as text: "x,y,z" for a rotation or pinch, a number for
    /// volume, play state or progress) to the camera, target and media controls of what is shown now.
    /// </summary>
    public class OperateControlMain
    {
        IOperateControlCamera _camera;
        IOperateControlTarget _target;
        IOperateControlMeida _media;

        /// <summary>
        /// Any of the three may be null, and a later call replaces all three at once.
        /// </summary>
        public void InitControlMain(IOperateControlCamera camera, IOperateControlTarget target, IOperateControlMeida media)
        {
            _camera = camera;
            _target = target;
            _media = media;
        }

        public void OperatorMain(OperaType type, string data)
        {
            switch (type)
            {
                case OperaType.VoiceRotationTaget:
                    if (_target != null) _target.RotationTarget(Vector(data));
                    break;
                case OperaType.VoiceRotationCamera:
                    if (_camera != null) _camera.Roation(Vector(data));
                    break;
                case OperaType.GestureRotation:
                    if (_camera != null) _camera.GestureRoation(Vector(data));
                    break;
                case OperaType.GesturePinch:
                    if (_camera != null) _camera.GesturePinch(Vector(data));
                    break;
                case OperaType.GestureVolumeSize:
                    if (_media != null) _media.VolumeControl(Number(data));
                    break;
                case OperaType.GesturePlayOrPause:
                    // The cast truncates toward zero: "1.9" gives state 1, and "-0.5" gives 0.
                    if (_media != null) _media.StateControl((int)Number(data));
                    break;
                case OperaType.GesturePlayProgress:
                    if (_media != null) _media.ProgressControl(Number(data));
                    break;
            }
        }

        /// <summary>
        /// Parsed with the invariant culture, so the decimal separator is always '.' whatever the
        /// device locale. Non-numeric text throws FormatException and null throws
        /// ArgumentNullException, both out of OperatorMain.
        /// </summary>
        static float Number(string data)
        {
            return float.Parse(data, CultureInfo.InvariantCulture);
        }

        static Vector3 Vector(string data)
        {
            var parts = data.Split(',');
            var v = new Vector3();
            // Reads at most three parts and leaves missing ones at zero: "1,2" gives (1, 2, 0),
            // and "1,2,3,4" ignores the 4.
            for (int i = 0; i < 3 && i < parts.Length; i++) v[i] = Number(parts[i]);
            return v;
        }
    }
}
