using AnimalEditor.Common;
using UnityEngine;

namespace AnimalEditor.Avatar.Slot
{
    /// <summary>
    /// Places a slot item on its bone as its adjust setting says: the handle between the slot's min
    /// and max points (PositionValue 0..1), the item turned about its up axis by RotationValue degrees
    /// and scaled by ScaleRatio (kept within the slot's scale range). Changes are written back to the
    /// setting, so a saved config keeps them.
    /// </summary>
    public class SlotItemAdjust
    {
        readonly SlotDefintionItem _defintion;
        readonly Transform _item;
        readonly Transform _handle;
        readonly SlotAdjustSetting _setting;

        public IMaterialController MaterialController { get; private set; }
        public string Slot { get { return _defintion.Name; } }
        public SlotAdjustSetting Setting { get { return _setting; } }

        public SlotItemAdjust(SlotDefintionItem defintion, Transform item, Transform handle, SlotAdjustSetting setting, IMaterialController materialController)
        {
            _defintion = defintion;
            _item = item;
            _handle = handle;
            _setting = setting ?? new SlotAdjustSetting { Slot = defintion.Name };
            MaterialController = materialController;
            Apply();
        }

        public float PositionValue
        {
            get { return _setting.PositionValue; }
            set { _setting.PositionValue = Mathf.Clamp01(value); Apply(); }
        }

        public float RotationValue
        {
            get { return _setting.RotationValue; }
            set { _setting.RotationValue = value; Apply(); }
        }

        public float ScaleRatio
        {
            get { return _setting.ScaleRatio; }
            set { _setting.ScaleRatio = value; Apply(); }
        }

        void Apply()
        {
            var min = _defintion.MinPoint ?? _defintion.InitPoint;
            var max = _defintion.MaxPoint ?? _defintion.InitPoint;
            _handle.localPosition = Vector3.Lerp(min.Position, max.Position, _setting.PositionValue);
            _handle.localEulerAngles = Vector3.Lerp(min.Rotation, max.Rotation, _setting.PositionValue);
            _item.localEulerAngles = new Vector3(0, _setting.RotationValue, 0);
            var scale = _defintion.Scale == null ? _setting.ScaleRatio : Mathf.Clamp(_setting.ScaleRatio, _defintion.Scale.Min, _defintion.Scale.Max);
            _item.localScale = Vector3.one * scale;
        }
    }
}
