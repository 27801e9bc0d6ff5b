/*
 * Declares Unity events for setting changes that carry nothing, a bool or a float.
 */
using UnityEngine.Events;

namespace RalvoRo {
    public class SettingChangeEvent : UnityEvent { }
    public class SettingBoolChangeEvent : UnityEvent<bool> { }
    public class SettingFloatChangeEvent : UnityEvent<float> { }
}
