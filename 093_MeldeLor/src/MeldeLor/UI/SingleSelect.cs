/*
 * Keeps at most one Toggle switched on among the Toggles that share a numeric group, using a
 * single manager held in a static field. Each SingleSelect registers its Toggle in Start, then
 * reacts to its own value changes. Switching on records the toggle as the group's active one and
 * turns every other member off. Switching the active one off is undone unless the group allows all
 * off. NoGroup toggles are kept out of every group and toggle freely. The group's allow-all-off
 * flag lives in the manager and is mirrored into each member's private field, and OnDestroy drops
 * the toggle from its group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 单选控制组件，用于管理分组内的Toggle单选逻辑
    /// </summary>
    public class SingleSelect : MonoBehaviour
    {
        /// <summary>
        /// Read in Start to register and again on every later GetGroup call; registration itself
        /// happens only once, in Start.
        /// </summary>
        public GroupID groupID = GroupID.NoGroup;
        /// <summary>
        /// Private and not serialized, so it is false when Start registers the toggle unless set
        /// earlier. Setting GroupAllowAllOff before Start only stores the flag for Start to pass on.
        /// </summary>
        private bool _groupAllowAllOff = false;
        /// <summary>
        /// When set, the Background image is hidden while the toggle is on and shown again when it
        /// turns off.
        /// </summary>
        public bool HideBkOnChecked = false;
        /// <summary>
        /// Overwritten in Start with the Toggle on this GameObject, so a value assigned beforehand
        /// does not survive.
        /// </summary>
        [HideInInspector]
        /// <summary>
        /// 关联的Toggle组件
        /// </summary>
        public Toggle _toggle;
        private Image _background;
        private SingleSelectControlManager _singleSelectControlManager;
        /// <summary>
        /// 设置或获取组是否允许全关（无选中状态）
        /// 修改此属性会影响整个组内所有Toggle的行为
        /// </summary>
        public bool GroupAllowAllOff
        {
            get
            {
                return _groupAllowAllOff;
            }
            set
            {
                _groupAllowAllOff = value;
                if (_singleSelectControlManager == null)
                {
                    return;
                }
                // NoGroup yields null here, so a standalone toggle keeps the flag only in its own
                // field.
                SingleSelectControlManager.GroupData groupData = _singleSelectControlManager.GetGroup((int)groupID);
                if (groupData == null)
                {
                    return;
                }
                groupData.allowAllOff = value;
                List<Toggle> toggles = groupData.toggles;
                for (int i = 0; i < toggles.Count; i++)
                {
                    if (_toggle == toggles[i])
                    {
                        continue;
                    }
                    // SetGroupAllowAllOff writes the private field instead of calling this setter,
                    // so the value reaches every other member once without recursing through them.
                    toggles[i].transform.GetComponent<SingleSelect>().SetGroupAllowAllOff(value);
                }
            }
        }

        private void Start()
        {
            _toggle = gameObject.GetComponent<Toggle>();
            // Requires a child at BackgroundArea/Background that carries an Image.
            _background = transform.Find("BackgroundArea/Background").GetComponent<Image>();
            _singleSelectControlManager = SingleSelectControlManager.GetInstance();
            // Registration must follow fetching the manager, since RegisterToGroup returns early
            // on a null manager. It must also precede adding the listener, so that switching the
            // toggle off during registration does not run OnToggleValueChanged.
            RegisterToGroup((int)groupID, _toggle, _groupAllowAllOff);
            // The bool from the event is ignored; the handler reads isOn from the toggle itself.
            _toggle.onValueChanged.AddListener(n => OnToggleValueChanged(_toggle));
        }

        /// <summary>
        /// 注册Toggle到指定分组
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <param name="toggle">要注册的Toggle</param>
        private void RegisterToGroup(int groupId, Toggle toggle)
        {
            if (_singleSelectControlManager == null)
            {
                return;
            }
            _singleSelectControlManager.RegisterToGroup((int)groupID, _toggle, _groupAllowAllOff);
        }

        /// <summary>
        /// 获取当前组内选中的Toggle的显示文本
        /// </summary>
        /// <returns>选中项的文本，如果没有选中项则返回null</returns>
        public string GetSelectedElementText()
        {
            string result = null;
            // A standalone toggle reports only its own label; a grouped one reports the first
            // member, in list order, that is on.
            if (GroupID.NoGroup == groupID)
            {
                if (_toggle.isOn)
                {
                    result = _toggle.transform.Find("LabelArea/Label").GetComponent<Text>().text;
                }
            }
            else
            {
                // The group must already be registered, because GetGroup indexes the dictionary
                // directly and throws KeyNotFoundException otherwise. When no member is on, which
                // allowAllOff permits, the loop finds nothing and null is returned.
                List<Toggle> toggles = _singleSelectControlManager.GetGroup((int)groupID).toggles;
                for (int i = 0; i < toggles.Count; i++)
                {
                    if (!toggles[i].isOn)
                    {
                    }
                    else
                    {
                        // Each member needs a Text at the child path LabelArea/Label.
                        result = toggles[i].transform.Find("LabelArea/Label").GetComponent<Text>().text;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 内部方法，设置组的全关状态
        /// </summary>
        /// <param name="allowAllOff">是否允许全关</param>
        private void SetGroupAllowAllOff(bool allowAllOff)
        {
            // Writes the field only, without touching the manager or other members; the
            // GroupAllowAllOff setter uses it while fanning the value out.
            _groupAllowAllOff = allowAllOff;
        }

        /// <summary>
        /// 带参数的注册方法，支持指定是否允许全关
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <param name="toggle">Toggle组件</param>
        /// <param name="groupAllowAllOff">组是否允许全关</param>
        private void RegisterToGroup(int groupId, Toggle toggle, bool groupAllowAllOff)
        {
            if (_singleSelectControlManager == null)
            {
                return;
            }
            // For NoGroup (-1) the manager only removes the toggle from any group it was in;
            // otherwise it adds the toggle and may switch it off.
            _singleSelectControlManager.RegisterToGroup((int)groupID, _toggle, groupAllowAllOff);
        }

        /// <summary>
        /// Toggle值变化时的回调函数，处理单选逻辑
        /// </summary>
        /// <param name="toggle">触发事件的Toggle</param>
        private void OnToggleValueChanged(Toggle toggle)
        {
            // Null for NoGroup, in which case the toggle simply keeps whatever state it was set
            // to.
            SingleSelectControlManager.GroupData groupData = _singleSelectControlManager.GetGroup((int)groupID);
            if (!toggle.isOn)
            {
                // Switching off the active toggle in a group that disallows all-off is reverted.
                // Setting isOn back to true raises onValueChanged again and re-enters this method
                // through the on branch, which re-records the toggle as active. For example, if A
                // is active and the user clicks A, A turns off and this branch turns it straight
                // back on.
                if (groupData != null && !groupData.allowAllOff && toggle == groupData.activeElement)
                {
                    if (HideBkOnChecked)
                    {
                        _background.enabled = false;
                    }
                    _toggle.isOn = true;
                    return;
                }
                if (HideBkOnChecked)
                {
                    _background.enabled = true;
                }
                toggle.transform.GetComponent<SingleSelect>()._toggle.isOn = false;
            }
            else
            {
                if (HideBkOnChecked)
                {
                    _background.enabled = false;
                }
                _toggle.isOn = true;
                if (groupData == null)
                {
                    return;
                }
                // activeElement must change before the others are switched off. Each of them
                // re-enters this method on the off branch, and since none is the active element
                // any more, none is forced back on. For example, with A active, the user turns B
                // on, B becomes active, and A is set off and stays off.
                groupData.activeElement = toggle;
                List<Toggle> toggles = groupData.toggles;
                for (int i = 0; i < toggles.Count; i++)
                {
                    if (_toggle == toggles[i])
                    {
                        continue;
                    }
                    toggles[i].transform.GetComponent<SingleSelect>()._toggle.isOn = false;
                }
            }
        }

        /// <summary>
        /// 组件销毁时的清理函数，从控制管理器中移除当前Toggle
        /// </summary>
        private void OnDestroy()
        {
            // For NoGroup, GetGroup returns null and there is nothing to remove.
            SingleSelectControlManager.GroupData groupData = _singleSelectControlManager.GetGroup((int)groupID);
            if (groupData == null)
            {
                return;
            }
            groupData.toggles.Remove(_toggle);
            if (groupData.activeElement == _toggle)
            {
                // The group is left with no active element; no other member is promoted.
                groupData.activeElement = null;
            }
        }

        /// <summary>
        /// 分组ID，NoGroup表示不参与分组
        /// </summary>
        public enum GroupID
        {
            /// <summary>
            /// Only -1 has a meaning to the manager; every other value is used as a plain integer
            /// dictionary key.
            /// </summary>
            NoGroup = -1,
            Group0 = 0,
            Group1 = 1,
            Group2 = 2,
            Group3 = 3,
            Group4 = 4,
            Group5 = 5,
            Group6 = 6,
            Group7 = 7,
            Group8 = 8,
            Group9 = 9,
            Group10 = 10,
            Group11 = 11,
            Group12 = 12,
            Group13 = 13,
            Group14 = 14,
            Group15 = 15,
            Group16 = 16,
            Group17 = 17,
            Group18 = 18,
            Group19 = 19,
            Group20 = 20,
            Group21 = 21,
            Group22 = 22,
            Group23 = 23,
            Group24 = 24,
            Group25 = 25,
            Group26 = 26,
            Group27 = 27,
            Group28 = 28,
            Group29 = 29,
            Group30 = 30,
            Group31 = 31,
            Group32 = 32,
            Group33 = 33,
            Group34 = 34,
            Group35 = 35,
            Group36 = 36,
            Group37 = 37,
            Group38 = 38,
            Group39 = 39,
            Group40 = 40,
            Group41 = 41,
            Group42 = 42,
            Group43 = 43,
            Group44 = 44,
            Group45 = 45,
            Group46 = 46,
            Group47 = 47,
            Group48 = 48,
            Group49 = 49,
            Group50 = 50,
            Group51 = 51,
            Group52 = 52,
            Group53 = 53,
            Group54 = 54,
            Group55 = 55,
            Group56 = 56,
            Group57 = 57,
            Group58 = 58,
            Group59 = 59,
            Group60 = 60,
            Group61 = 61,
            Group62 = 62,
            Group63 = 63,
            Group64 = 64,
            Group65 = 65,
            Group66 = 66,
            Group67 = 67,
            Group68 = 68,
            Group69 = 69,
            Group70 = 70,
            Group71 = 71,
            Group72 = 72,
            Group73 = 73,
            Group74 = 74,
            Group75 = 75,
            Group76 = 76,
            Group77 = 77,
            Group78 = 78,
            Group79 = 79,
            Group80 = 80,
            Group81 = 81,
            Group82 = 82,
            Group83 = 83,
            Group84 = 84,
            Group85 = 85,
            Group86 = 86,
            Group87 = 87,
            Group88 = 88,
            Group89 = 89,
            Group90 = 90,
            Group91 = 91,
            Group92 = 92,
            Group93 = 93,
            Group94 = 94,
            Group95 = 95,
            Group96 = 96,
            Group97 = 97,
            Group98 = 98,
            Group99 = 99,
            Group100 = 100,
        }
    }
    /// <summary>
    ///   单选控制管理类(单例)，负责管理所有Toggle分组及其状态
    /// </summary>
    public class SingleSelectControlManager
    {
        /// <summary>
        /// 组数据类，存储每个分组的信息
        /// </summary>
        public class GroupData
        {
            /// <summary>
            /// 当前组中选中的Toggle
            /// </summary>
            public Toggle activeElement;
            /// <summary>
            /// 组内所有Toggle的列表
            /// </summary>
            public List<Toggle> toggles = new List<Toggle>();
            /// <summary>
            /// 是否允许组内所有Toggle都不选中
            /// </summary>
            public bool allowAllOff;
        }

        /// <summary>
        /// Created on the first GetInstance call and held in a static field, so the groups are
        /// shared by every SingleSelect and outlive scene loads.
        /// </summary>
        private static SingleSelectControlManager _instance;
        /// <summary>
        /// 获取单选控制管理器的单例实例
        /// </summary>
        /// <returns>单选控制管理器实例</returns>
        public static SingleSelectControlManager GetInstance()
        {
            if (_instance == null)
                _instance = new SingleSelectControlManager();
            return _instance;
        }

        /// <summary>
        /// Key is GroupID Value is GroupData
        /// </summary>
        private Dictionary<int, GroupData> _groups = new Dictionary<int, GroupData>();

        /// <summary>
        /// 注册Toggle到指定分组
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <param name="toggle">要注册的Toggle</param>
        /// <param name="groupAllowAllOff">组是否允许全关</param>
        public void RegisterToGroup(int groupId, Toggle toggle, bool groupAllowAllOff)
        {
            // -1 means NoGroup: the toggle is only taken out of whatever group holds it.
            if (-1 == groupId)
            {
                RemoveItemFromGroup(toggle, groupAllowAllOff);
            }
            else
            {
                bool haveFind = false;
                Dictionary<int, GroupData>.KeyCollection keys = _groups.Keys;
                foreach (int i in keys)
                {
                    if (groupId == i)
                    {
                        haveFind = true;
                        break;
                    }
                }
                // A missing group is created here, and its allowAllOff comes from the first toggle
                // that registers, read through that toggle's SingleSelect.
                if (!haveFind)
                {
                    _groups.Add(groupId, new GroupData());
                    _groups[groupId].allowAllOff = toggle.GetComponent<SingleSelect>().GroupAllowAllOff;
                }
                // A toggle already in this group is left untouched, so a repeated registration
                // changes nothing.
                if (_groups[groupId].toggles.Contains(toggle))
                {
                    return;
                }
                // Removing the toggle from any other group first keeps each toggle in at most one
                // group, which RemoveItemFromGroup relies on.
                RemoveItemFromGroup(toggle, groupAllowAllOff);
                // The first registered toggle that is on becomes active, and later ones that
                // arrive on are switched off. For example, if three Group2 toggles all start on,
                // the first to register stays on and the other two are turned off.
                if (toggle.isOn)
                {
                    if (null == _groups[groupId].activeElement)
                    {
                        _groups[groupId].activeElement = toggle;
                    }
                    else
                    {
                        toggle.isOn = false;
                    }
                }
                // The group's flag overrides the toggle's own: a toggle registering with true into
                // a group created with false is set to false. Because the toggle is added only on
                // the next line, the setter's fan-out reaches the existing members but not this
                // one.
                toggle.GetComponent<SingleSelect>().GroupAllowAllOff = _groups[groupId].allowAllOff;
                _groups[groupId].toggles.Add(toggle);
            }
        }

        /// <summary>
        /// 获取指定分组
        /// </summary>
        /// <param name="groupId">分组ID</param>
        /// <returns>分组数据，如果组ID为-1则返回null</returns>
        public GroupData GetGroup(int groupId)
        {
            // NoGroup has no GroupData; any other id that was never registered makes the
            // dictionary indexer throw KeyNotFoundException.
            if (-1 == groupId)
            {
                return null;
            }
            return _groups[groupId];
        }

        /// <summary>
        /// 从所有分组中移除指定的Toggle
        /// </summary>
        /// <param name="toggle">要移除的Toggle</param>
        /// <param name="groupAllowAllOff">组是否允许全关</param>
        private void RemoveItemFromGroup(Toggle toggle, bool groupAllowAllOff)
        {
            // Removes the first match and returns at once. Returning right after List.Remove also
            // stops the enclosing foreach from continuing over a modified list, which would throw.
            Dictionary<int, GroupData>.KeyCollection keys = _groups.Keys;
            foreach (int i in keys)
            {
                List<Toggle> toggles = _groups[i].toggles;
                foreach (Toggle i2 in toggles)
                {
                    if (toggle == i2)
                    {
                        toggles.Remove(toggle);
                        if (_groups[i].activeElement == toggle)
                        {
                            _groups[i].activeElement = null;
                        }
                        return;
                    }
                }
            }
        }
    }
}
